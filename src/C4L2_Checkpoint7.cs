using UnityEngine;

/// <summary>
/// Scene references for the fuse-driven conveyor section; the level script compares against
/// m_fuseSocket to decide which fuse events it handles.
/// </summary>
[System.Serializable]
public class C4L2_Checkpoint7
{
    // Own door
    public Door m_door;

    // Fuse panel
    public FuseSocket m_fuseSocket;

    // Cargo spawners
    public SpawningPoint m_cargoSpawner01;
    public SpawningPoint m_cargoSpawner02;

    // Hidden cargos
    public GameObject m_hiddenCargo01;
    public GameObject m_hiddenCargo02;
}
