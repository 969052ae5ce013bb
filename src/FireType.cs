/// <summary>
/// Primary is zero, so a default value is primary fire.
/// </summary>
public enum FireType
{
    FireType_Primary = 0,       //grenades, regular weapon ammo = 0    
    FireType_Secondary=1        //special ammo like rockets 
}
