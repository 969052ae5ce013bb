/*
 * Draws a fixed banner line centered horizontally near the top of the screen in immediate-mode
 * GUI. The text is stored with every character shifted by one code point and is decoded lazily on
 * the first Print call, which also builds the centered label style.
 */
using UnityEngine;



public class ConfBuild {
	private static bool s_init = false;
	private static string s_TextDecrypted;
	private static GUIStyle s_style;
	public static string s_Text = "DPOGJEFOUBM!JOGPSNBUJPO!.!Fwbmvbujpo!Cvjme!gps!Kbbllp!Kvnjtlp!.!EP!OPU!EJTUSJCVUF";



	private static void Init() {
		if( s_init ) {
			return;
		}
		// Copies the current skin's label style, so the first Print must run from GUI code where
		// GUI.skin is available.
		s_style = new GUIStyle( GUI.skin.label );
		s_style.alignment = TextAnchor.MiddleCenter;

		string textCrypt = s_Text;
		string textDecrypt = string.Empty;
		for( int i = 0; i < textCrypt.Length; ++i ) {
			// Each character is shifted down by one code point. s_Text is read only on this first
			// pass, so changes made to it after the first Print are not shown.
			textDecrypt += ( char )( textCrypt[ i ] - 1 );
		}
		s_TextDecrypted = textDecrypt;

		s_init = true;
	}



	public static void Print() {
		Init();
		GUILayout.BeginArea( new Rect( 0.0f, 20.0f, Screen.width, Screen.height ) );
		{
			GUILayout.BeginHorizontal();
			{
				GUILayout.FlexibleSpace();
				GUILayout.Label( s_TextDecrypted, s_style );
				GUILayout.FlexibleSpace();
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}
}
