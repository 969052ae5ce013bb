/// <summary>
/// Numbers four DLC values from one, and eight build variants, each a full or demo build for one
/// platform.
/// </summary>
public enum DLCType
{
    DLC1 = 1,
    DLC2 = 2,
    DLC3 = 3,
    DLC4 = 4,
}

public enum BuildType
{
    FULL_Steam = 0,
    DEMO_Steam = 1,
    FULL_OnLive = 2,
    FULL_AppStore = 3,
    FULL_DRMFree = 4,
    FULL_AndroidGooglePlay = 5,
    DEMO_AndroidHuawei = 6,
    FULL_AndroidHuawei = 7,
}
