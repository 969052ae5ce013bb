/*
 * Gathers debug output: console logging per game area, each switched by a constant flag, and
 * helpers that draw gizmos and debug lines. Each Log method passes its message to Unity's
 * Debug.Log, LogWarning or LogError only when its area's flag is true, and some prefix the message
 * with the method's name. The Gizmos helpers need to run inside gizmo callbacks, while DrawBounds
 * uses Debug.DrawLine. GetSceneCamera and ProjectViewportPointToZ0 map a viewport point of the
 * editor's scene camera onto the z = 0 plane.
 */
using UnityEngine;

public class JALTAVELDebug{
	
	/// <summary>
	/// These flags are constants, so turning an area on means editing the value and rebuilding;
	/// while a flag is false, its Log calls print nothing.
	/// </summary>
	public const bool s_debugLogAI = false;
	public const bool s_debugLogNavigation = false;
	public const bool s_debugLogPathFinding = false;
	public const bool s_debugLogLevelScript = false;
	public const bool s_debugLogWeapon = false;
	public const bool s_debugLogCore = false;
	
	public const bool s_debugPhysics = false;
	public const bool s_debugMovement = false;
	public const bool s_debugSpawning = false;
	public const bool s_debugAnimation = false;

    public const bool s_debugRendering = false;

    public static void LogRendering(string msg)
    {
        if (s_debugRendering)
        {
            Debug.Log(msg);
        }
    }

	public static void LogAI(string msg){
		if(s_debugLogAI){
			Debug.Log(msg);
		}
	}
	
	public static void LogNavigation(string msg){
		if(s_debugLogNavigation){
			Debug.Log(msg);
		}
	}
	
	public static void LogNavigation(string msg, GameObject obj){
        if (s_debugLogNavigation)
        {
			// Passing the object makes the console entry select that object when clicked.
			Debug.Log(msg, obj);
		}
	}
	
	public static void LogPathFinding(string msg){
		if(s_debugLogPathFinding){
			Debug.Log(msg);
		}
	}
	
	public static void LogPathFinding(string msg, GameObject obj){
        if (s_debugLogPathFinding)
        {
			Debug.Log(msg, obj);
		}
	}
	
	public static void LogLevelScript(string msg){
		if(s_debugLogLevelScript){
			Debug.Log(msg);	
		}
	}
	
	public static void LogWeapon(string msg){
		if(s_debugLogWeapon){
			Debug.Log("JALTAVELDebug.LogWeapon() :: " + msg);
		}
	}
	public static void LogWeapon(string msg, Object context){
		if(s_debugLogWeapon){
			Debug.Log(msg, context);
		}
	}
	public static void LogWarningWeapon(string msg){
		if(s_debugLogWeapon){
			Debug.LogWarning(msg);
		}
	}
	public static void LogWarningWeapon(string msg, Object context){
		if(s_debugLogWeapon){
			Debug.LogWarning(msg, context);
		}
	}

	public static void LogCore(string msg){
		if(s_debugLogCore){
			Debug.Log("JALTAVELDebug.LogCore() :: " + msg);
		}
	}
	public static void LogCore(string msg, Object context){
		if(s_debugLogCore){
			Debug.Log(msg, context);
		}
	}

	public static void LogPhysics(string msg){
		if(s_debugPhysics){
			Debug.Log("JALTAVELDebug.LogPhysics() :: " + msg);
		}
	}
	public static void LogPhysicsWarning(string msg){
		if(s_debugPhysics){
			Debug.LogWarning("WARNING :: JALTAVELDebug.LogPhysics() :: " + msg);
		}
	}
	public static void LogPhysicsError(string msg){
		if(s_debugPhysics){
			Debug.LogError("ERROR :: JALTAVELDebug.LogPhysics() :: " + msg);
		}
	}

	public static void LogSpawning(string msg){
		if(s_debugSpawning){
			Debug.Log(msg);
		}
	}
	public static void LogSpawning(string msg, GameObject obj){
		if(s_debugSpawning){
			Debug.Log(msg, obj);
		}
	}

    public static void LogAnimation(string msg){
		if(s_debugAnimation){
			Debug.Log(msg);
		}
	}
	public static void LogAnimation(string msg, GameObject obj){
		if(s_debugAnimation){
			Debug.Log(msg, obj);
		}
	}

    /// <summary>
    /// Draws a circle in the XY plane around pos by joining chords, starting at pos + (0, radius)
    /// and turning toward +x. The loop runs up to i == segments so the last point lands on the
    /// first and closes the circle; with segments = 4 it draws a diamond through top, right, bottom
    /// and left.
    /// </summary>
    public static void DrawGizmoCircle(Vector3 pos, float radius, int segments)
    {
        Vector3 prev = Vector3.zero;
        Vector3 next = Vector3.zero;

        for (int i = 0; i <= segments; i++)
        {
            float step = (float)i / (float)segments * 2.0f * Mathf.PI;

            float s = Mathf.Sin(step);
            float c = Mathf.Cos(step);

            next.x = s * radius;
            next.y = c * radius;
            next.z = 0.0f;

            next += pos;

            if (i > 0)
            {
                Gizmos.DrawLine(prev, next);
            }

            prev = next;
        }

    }

    /// <summary>
    /// Draws the shaft from start to end, with the head at end, or at the midpoint when
    /// renderAtMidPoint is set.
    /// </summary>
    public static void DrawGizmoDirectionalArrow(Vector3 start, Vector3 end, float arrowSize, Color color, bool renderAtMidPoint, bool drawInXYplane)
    {
        Vector3 arrowPos = (renderAtMidPoint) ? (start + end) * 0.5f : end;

        // Maps +x onto the direction from end back to start, so in the 3D branch all four barbs
        // point back along the shaft.
        Quaternion rot = Quaternion.FromToRotation(Vector3.right, start - end);

        Gizmos.color = color;

        Gizmos.DrawLine(start, end);

        if (drawInXYplane)
        {
            // The direction is flattened to the XY plane and normalized, and the perpendicular
            // turns it 90 degrees. Both barbs therefore sweep back at 45 degrees, each arrowSize
            // times the square root of two long. When start and end share x and y, the direction
            // is zero and both barbs collapse onto arrowPos.
            Vector3 dirVector = end-start;
            dirVector.z = 0.0f;
            dirVector.Normalize();

            Vector3 perpVector = new Vector3(dirVector.y, -dirVector.x, 0.0f);

            Gizmos.DrawLine(arrowPos, arrowPos - (dirVector + perpVector) * arrowSize);
            Gizmos.DrawLine(arrowPos, arrowPos - (dirVector - perpVector) * arrowSize);

        }
        else
        {
            Gizmos.DrawLine(arrowPos, arrowPos + rot * new Vector3(arrowSize, arrowSize, arrowSize));
            Gizmos.DrawLine(arrowPos, arrowPos + rot * new Vector3(arrowSize, arrowSize, -arrowSize));
            Gizmos.DrawLine(arrowPos, arrowPos + rot * new Vector3(arrowSize, -arrowSize, arrowSize));
            Gizmos.DrawLine(arrowPos, arrowPos + rot * new Vector3(arrowSize, -arrowSize, -arrowSize));
        }
    }
	
	/// <summary>
	/// Bends the straight line from start to end by arcDisplace scaled by sin(t * pi), which is
	/// zero at both ends and full at the middle; with segments = 4, the point at t = 0.5 moves by
	/// the whole arcDisplace. The last segment is drawn as an arrow so the head sits at end, and a
	/// segments value of zero or less draws nothing.
	/// </summary>
	public static void DrawGizmoArrowedArc(Vector3 start, Vector3 end, Vector3 arcDisplace, int segments,
		float arrowSize, Color color, bool drawInXYplane)
	{
		Gizmos.color = color;

        for(int i=0; i<segments; i++)
		{
            float t = (float)(i) / (float)segments;
            float t1 = (float)(i+1) / (float)segments;
		
			float iLerp = Mathf.Sin(t*Mathf.PI);
			float iLerp1 = Mathf.Sin(t1*Mathf.PI);
			
			Vector3 pointA = Vector3.Lerp(start, end, t)
					       + arcDisplace*iLerp;
			
			Vector3 pointB = Vector3.Lerp(start, end, t1)
					       + arcDisplace*iLerp1;
			
			if(i == segments-1){
				DrawGizmoDirectionalArrow(pointA, pointB, arrowSize, color, false, drawInXYplane);
			}else{
				Gizmos.DrawLine(pointA, pointB);
			}
		}
	}
	
	/// <summary>
	/// Draws the box's 12 edges with Debug.DrawLine, so it can run outside gizmo callbacks. Each of
	/// the four (i, j) pairs draws one edge along z, one along x and one along y.
	/// </summary>
	public static void DrawBounds(Bounds bounds, Color color){
		Vector3[] boundsPts = new Vector3[]{
			bounds.min,
			bounds.max
		};
		
		for(int i = 0; i < 2; i++){
			for(int j = 0; j < 2; j++){
				
				Vector3 start;
				Vector3 end;
				
				start.x = boundsPts[i].x;
				end.x = boundsPts[i].x;
				
				start.y = boundsPts[j].y;
				end.y = boundsPts[j].y;
				
				start.z = boundsPts[0].z;
				end.z = boundsPts[1].z;
				
				Debug.DrawLine(start, end, color);
				
				start.y = boundsPts[i].y;
				end.y = boundsPts[i].y;
				
				start.z = boundsPts[j].z;
				end.z = boundsPts[j].z;
				
				start.x = boundsPts[0].x;
				end.x = boundsPts[1].x;
				
				Debug.DrawLine(start, end, color);
				
				start.z = boundsPts[i].z;
				end.z = boundsPts[i].z;
				
				start.x = boundsPts[j].x;
				end.x = boundsPts[j].x;
				
				start.y = boundsPts[0].y;
				end.y = boundsPts[1].y;
				
				Debug.DrawLine(start, end, color);
				
			}
		}	
	}

	/// <summary>
	/// FindObjectsOfTypeAll also returns hidden objects, which lets it reach the editor's scene
	/// camera named SceneCamera. The result is null when no camera has that name.
	/// </summary>
	public static Camera GetSceneCamera()
	{
		Camera[] cameras = Resources.FindObjectsOfTypeAll(typeof(Camera)) as Camera[];
		Camera sceneCamera = null;

		foreach(Camera cam in cameras)
		{
			if (cam.name == "SceneCamera") {
				sceneCamera = cam;
				break;
			}
		}

		return sceneCamera;
	}

	public static Vector3 ProjectViewportPointToZ0(float x, float y)
	{
		Vector3 result = Vector3.zero;
		Camera sceneCamera = GetSceneCamera();
		
		if(sceneCamera)
		{
			Vector3 cameraPos = sceneCamera.transform.position;
			Ray ray = sceneCamera.ViewportPointToRay(new Vector3(x,y,0.0f));
			
			// The ray must head toward z = 0, so its z direction must have the opposite sign to
			// the camera's z. The distance solves cameraPos.z + direction.z * distance = 0: a
			// camera at z = -10 with direction.z = 0.5 gives 20. With no camera or no hit the zero
			// vector is returned, which looks the same as a hit at the origin.
			if (Mathf.Sign (ray.direction.z) == -Mathf.Sign (cameraPos.z)) {
		        float distance = -cameraPos.z / ray.direction.z;

		        result = sceneCamera.transform.position + ray.direction * distance;
	        }
		}
		
		return result;		
	}
}
