using UnityEngine;
using System.Collections;

/// <summary>
/// Test state that walks between two patrol points while trying different move flags, with 1s
/// pauses to check the animations.
/// </summary>
public class AIStateIdle_AnimTest : AIStateIdle
{
   public enum FaceDirection
   {
      Left, Right
   }

   public FaceDirection m_initialFacing;

   public GameObject m_patrol1;
   public GameObject m_patrol2;

   // Use this for initialization
   void Start()
   {
   }

   // Update is called once per frame
   void Update()
   {
   }
   
   /// <summary>
   /// Loops until the state ends. m_patrol1 and m_patrol2 must be assigned.
   /// </summary>
   protected override IEnumerator Script()
   {
      ClearAim();

      switch(m_initialFacing)
      {
         case FaceDirection.Left:
            ai.pawn.faceDirection = Vector3.left;
            break;
         case FaceDirection.Right:
            ai.pawn.faceDirection = Vector3.right;
            break;
      }

      while (true)
      {
         yield return MoveTo(m_patrol1, true, false, 0);

         // test good pausing state with anims
         yield return Sleep(1.0f);

         yield return MoveTo(m_patrol2, true, false, 0);

         // test good pausing state with anims
         yield return Sleep(1.0f);

         // run back natural
         yield return MoveTo(m_patrol1, false, false, 0);

         // test good pausing state with anims
         yield return Sleep(1.0f);

         // come back doing something different
         yield return MoveTo(m_patrol2, false, false, 0);

         // test good pausing state with anims
         yield return Sleep(1.0f);
      }
   }

   public override void EndState()
   {
      base.EndState();
      // Stopping the move keeps the controller from continuing toward a patrol point after this
      // state ends.
      StopMove();
   }

   void OnControllerColliderHit(ControllerColliderHit cch)
   {
   }

   private void StopMelee()
   {
      pawnController.input.meleeKick = false;
   }

   public void OnDrawGizmosSelected()
   {
   }

   public override void NotifyAIEvent( AIManager.AIEventType type, GameObject instigator )
   {
   }
}
