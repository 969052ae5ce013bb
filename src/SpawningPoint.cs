/*
 * Spawns copies of m_prefabToSpawn from a coroutine that moves through Stopped, Started and Paused
 * states. It caps the total spawned (m_maxSpawns, where 0 means no cap) and the number alive at
 * once (m_maxSpawnsAlive). Other components on the spawner are disabled in Awake and copied, with
 * their public fields, onto each new spawn in SpawnPrefab. Enable and disable start or stop
 * spawning unless an owning room takes over, and a death callback on gameMode prunes the alive
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class SpawningPoint : JALTAVELMonoBehaviour
{
    public int m_maxSpawns = 1;
    /// <summary>
    /// The coroutine spawns first and then waits for room, so this cap is checked after each spawn.
    /// </summary>
    public int m_maxSpawnsAlive = 1;
    public Transform m_prefabToSpawn;
    /// <summary>
    /// Seconds between spawns. Like the initial delay, it only counts down while Started.
    /// </summary>
    public float m_spawnInterval = 1;
    public float m_spawnInitialDelay;
        
    public bool m_useSpawnerRotation;
    public bool m_onlySpawnWhenOffscreen;
    public bool m_spawnInGodMode;

    public string m_pawnId;

    /// <summary>
    /// Used only when m_autoStart is set and the range is positive. It then blocks spawning while
    /// the spawner is off screen and the player is farther away than this.
    /// </summary>
    public float m_autoSpawnRange;
    public bool m_parentToContainingObject = true;
    public bool m_autoStart = true;

    public enum SpawningState {Stopped, Started, Paused};
    protected SpawningState m_spawningStarted = SpawningState.Stopped;

    [System.NonSerialized]
    protected int m_spawnCount;

    protected List<GameObject> m_spawns = new List<GameObject>();

    protected GameObject m_lastSpawn = null;
    public GameObject lastSpawn
    {
        get {
            return m_lastSpawn;
        }
    }
    /// <summary>
    /// Returns the list itself, so changes made by callers change the alive count.
    /// </summary>
    public List<GameObject> aliveSpawns
    {
        get {
            return m_spawns;
        }
    }
    public LogicParent m_owningRoom = null;
    public LogicParent owningRoom {
        get {
            return m_owningRoom;
        }
        set {
            m_owningRoom = value;
        }
    }

    public List<Transform> m_appliedTemplates = new List<Transform>();
   
    public SpawningState spawningState {
        get {
            return m_spawningStarted;
        }
    }
    #region NECCESSARY OVERRIDES
    /// <summary>
    /// Other components on the spawner serve as templates for SpawnPrefab; disabling them keeps
    /// them from running on the spawner itself.
    /// </summary>
    protected override void Awake()
    {
        // Disables all other behaviours on this object
        foreach(MonoBehaviour script in GetComponents<MonoBehaviour>())
        {
            if(script == null || script == this)
            {
                continue;
            }

            script.enabled = false;
		}
    }

    void Start () 
    {
		
	}

    protected void OnEnable() 
    { 
        // Without an owning room, this starts spawning directly. A room-owned spawner starts here
        // only when it auto-starts and the room allows auto start without explicit toggling.
        if( (!m_owningRoom) || (m_autoStart && m_owningRoom.m_useAutoStartWithoutExplicitRoomToggling) )
        {
            OnJALTAVELEnable();
        }
    }

    protected void OnDisable() {   

        // A room-owned spawner keeps its spawning state and its death callback when disabled.
        if(!m_owningRoom)
        {
            OnJALTAVELDisable();
        }
    }
    #endregion

    #region OVERRIDES
    protected void OnJALTAVELEnable()
    {
        JALTAVELDebug.LogSpawning("OnJALTAVELEnable, state " + m_spawningStarted, gameObject);

        if(!Application.isPlaying)
        {
            return;
        }

        if(m_autoStart)
        {
            if(m_spawningStarted == SpawningState.Stopped)
            {
                StartSpawning();
            }
        }

        if(gameMode != null)
        {
            // Paired with the removal in OnJALTAVELDisable; without it, repeated enables would register
            // SpawnDied more than once.
            gameMode.m_pawnDiedCallbacks += SpawnDied;
        }
    }

    protected void OnJALTAVELDisable()
    {
        if(!Application.isPlaying)
        {
            return;
        }

        StopSpawning();

        if(gameMode != null)
        {
            gameMode.m_pawnDiedCallbacks -= SpawnDied;
        }
    }
    #endregion

    #region SCRIPT INTERFACE
    public void StartSpawning()
    {
        JALTAVELDebug.LogSpawning("StartSpawning, state " + m_spawningStarted, gameObject);

        if(m_spawningStarted == SpawningState.Stopped)
        {
            // Started by name so that StopCoroutine("Script") in StopSpawning can stop it; Unity's
            // string form only stops coroutines that were started by string.
            StartCoroutine("Script");
        }
        else if(m_spawningStarted == SpawningState.Paused)
        {
            // A paused coroutine is still running, so resuming only flips the state. Calling this
            // while Started does nothing.
            m_spawningStarted = SpawningState.Started;
        }
    }

    public void StopSpawning()
    {
        JALTAVELDebug.LogSpawning("StopSpawning, state " + m_spawningStarted, gameObject);

        if(m_spawningStarted == SpawningState.Started || m_spawningStarted == SpawningState.Paused)
        {
            StopCoroutine("Script");
        }

        // The state is set even without a running coroutine, and the coroutine's loops also end on
        // Stopped.
        m_spawningStarted = SpawningState.Stopped;
    }

    public void PauseSpawning()
    {
        JALTAVELDebug.LogSpawning("PauseSpawning, state " + m_spawningStarted, gameObject);

        if(m_spawningStarted == SpawningState.Started)
        {
            // Pausing freezes the delay timers and holds the spawn loop. It has no effect when
            // Stopped.
            m_spawningStarted = SpawningState.Paused;
        }
    }

    public GameObject SpawnSingle()
    {
        // Prunes dead spawns first, so the alive cap is checked against current numbers. It skips
        // SpawningAllowed and m_pawnId but counts toward the total.
        UpdateAliveSpawns();

        if(!SpawnLimitReached() && EnoughRoomToSpawn() )
        {
            GameObject go = SpawnPrefab();
            m_spawnCount++;
            m_spawns.Add(go);
            m_lastSpawn = go;

            return go;
        }

        return null;
    }

    // Spawn
    public bool EnoughRoomToSpawn()
    {
        if(m_spawns.Count >= m_maxSpawnsAlive)
        {
            return false;
        }

        return true;
    }

    public bool SpawningAllowed()
    {
        // Spawn if in wrong on-screen env - aka if it wont cause a warp
        Vector3 screenpoint = mainCamera.camera.WorldToViewportPoint(transform.position);

        // The viewport is widened by 0.2 on every side, so a spawner just off the edge, at x =
        // 1.1, still counts as on screen.
        bool onScreen = screenpoint.x > -0.2f && screenpoint.y > -0.2f && screenpoint.x < 1.2f && screenpoint.y < 1.2f; 
        if(m_onlySpawnWhenOffscreen && onScreen)
        {
            return false;
        }

        if(m_autoStart && m_autoSpawnRange > 0)
        {         
            GameObject player = this.player;
            if (player == null)
            {
                return false;
            }

            // The distance check applies only off screen, so an on-screen spawner passes it at any
            // distance.
            if (!onScreen) 
            {
                float distance = Vector3.Distance(player.transform.position, transform.position);
                if (distance > m_autoSpawnRange) 
                {
                    return false;
                }
            }
        }

        if(m_owningRoom == null || !m_owningRoom.m_useAsyncToggling)
        {
            return true;
        }
        else
        {
            // With asynchronous room toggling, the game mode decides whether this spawner may
            // spawn now.
            return gameMode.RequestSpawningRight();
        }
    }
    #endregion

    public void TurnOn()
    {
        JALTAVELDebug.LogCore("SpawningPoint turn on", gameObject);
        StartSpawning();
    }

    public void TurnOff()
    {
        JALTAVELDebug.LogCore("SpawningPoint turn off", gameObject);
        PauseSpawning();
    }

    protected bool SpawnLimitReached()
    {
        // With m_maxSpawns 3, spawning stops once m_spawnCount reaches 3, while 0 never reaches
        // the limit.
        return m_spawnCount >= m_maxSpawns && m_maxSpawns != 0;
    }

    #region SCRIPT
    protected IEnumerator Script()
    {
        // Set before the first yield, so StopSpawning and PauseSpawning see the running state at
        // once.
        m_spawningStarted = SpawningState.Started;
        
        if(m_spawnInitialDelay > 0)
        {
            JALTAVELDebug.LogSpawning("Initial delay " + m_spawnInitialDelay, gameObject);

            float timeSlept = 0;
            while(timeSlept < m_spawnInitialDelay && m_spawningStarted != SpawningState.Stopped)
            {
                if(m_spawningStarted == SpawningState.Started)
                {
                    // deltaTime is only added while Started, so pausing freezes the delay rather
                    // than skipping it.
                    timeSlept += Time.deltaTime;
                }
                yield return 0;
            }
        }

        while(!SpawnLimitReached() && m_spawningStarted != SpawningState.Stopped)
        {   
            while(m_spawningStarted == SpawningState.Paused || !SpawningAllowed())
            {
                yield return new WaitForSeconds(0.1f);
            }

            GameObject go = SpawnPrefab();
            Pawn pawn = go.GetComponent<Pawn>();
            if(pawn)
            {
                pawn.m_pawnId = m_pawnId;
            }
            m_spawnCount++;
            m_spawns.Add(go);
            m_lastSpawn = go;

            // With m_maxSpawnsAlive 1, the next spawn comes only after this one dies or is
            // destroyed, followed by the interval.
            while(!EnoughRoomToSpawn())
            {
                UpdateAliveSpawns();
                yield return new WaitForSeconds(0.1f);
            }   

            JALTAVELDebug.LogSpawning("Interval delay " + m_spawnInterval, gameObject);

            float timeSleptAgain = 0;
            while(timeSleptAgain < m_spawnInterval && m_spawningStarted != SpawningState.Stopped)
            {
                if(m_spawningStarted == SpawningState.Started)
                {
                    timeSleptAgain += Time.deltaTime;
                }
                yield return 0;
            }
        }
        
        yield return 0;
    }

    protected void UpdateAliveSpawns()
    {
        for(int i = 0; i < m_spawns.Count; i++)
        {
            // Destroyed objects compare equal to null in Unity, so they are removed here. The i--
            // keeps the index on the element that shifted into place.
            if(m_spawns[i] == null)
            {
                m_spawns.RemoveAt(i);
                i--;
                continue;
            }

            HittableObject hit = m_spawns[i].GetComponent<HittableObject>();
            if(hit && hit.IsDead())
            {
                m_spawns.RemoveAt(i);
                i--;
            }
        }
    }

    public GameObject SpawnPrefab()
    {
        // Apply rotation if desired
        Quaternion rotation = Quaternion.identity;
        if(m_useSpawnerRotation)
        {
            rotation = transform.rotation;
        }

        JALTAVELDebug.LogSpawning("Spawning prefab " + m_prefabToSpawn.name + " at " + transform.position, gameObject);

        // Spawn object
        Transform spawnedObject = Instantiate(m_prefabToSpawn, transform.position, rotation) as Transform;

        // The spawn joins the spawner's parent, and the owning room is told about it, only when
        // this flag is set.
        if(m_parentToContainingObject)
        {
            // This might cause problems with gravity if we spawn an 'object'
            spawnedObject.parent = transform.parent; 
            if(m_owningRoom != null)
            {
                m_owningRoom.AddDynamicSpawn(spawnedObject);
            }
        }
        
        GameObject o = spawnedObject.gameObject;

        // Copy components to new object
        foreach (Component a in GetComponents<Component>())
        {
            if(a == this)
            {
                continue;
            }
            System.Type type = a.GetType();

            // Types the prefab already has, such as Transform, are skipped, so only components
            // missing from the prefab are copied.
            if(o.GetComponent(type) != null)
            {
                continue;
            }

            Component c = o.AddComponent(type);
            // Type.GetFields returns public fields only, so private state and properties such as
            // enabled are not copied.
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo field in fields)
            {
                field.SetValue(c, field.GetValue(a));
            }   
        }

        // Init runs only on components of the root object, after copying, so they see the copied
        // field values.
        foreach(JALTAVELMonoBehaviour script in o.GetComponents<JALTAVELMonoBehaviour>())
        {
            script.Init();
        }

        if(m_spawnInGodMode)
        {
            HittableObject hit = o.GetComponent<HittableObject>();
            if(hit)
            {
                hit.m_defaultHitPoints = 0;
            };
        }

        // Sent to the spawn and all its children. DontRequireReceiver avoids errors where no
        // component handles it.
        o.BroadcastMessage("OnJALTAVELEnable", SendMessageOptions.DontRequireReceiver);
        
        return o;
    }

    public void SpawnDied(GameObject go)
    {
        // Called for every pawn death that gameMode reports. Remove does nothing when the object
        // is not one of these spawns.
        m_spawns.Remove(go);
    }
    #endregion

    protected virtual void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "PawnIcon32x32.tga");
    }

    protected virtual void OnDrawGizmosSelected()
    {
        if(m_autoStart && m_autoSpawnRange > 0)
        {
            Gizmos.color = Color.magenta;
            JALTAVELDebug.DrawGizmoCircle(transform.position, m_autoSpawnRange, 32);
        }
    }

    public Coroutine WaitForSpawn()
    {
        // Lets other coroutines wait until lastSpawn is set. If that spawn is destroyed, lastSpawn
        // reads null again and waiting resumes.
        return StartCoroutine(WaitForSpawn_Impl());
    }

    public IEnumerator WaitForSpawn_Impl()
    {
        while(lastSpawn == null)
        {
            yield return 0;
        }
    }
}
