/*
 * Holds game-wide tuning values and background colors for the other classes. For example,
 * CharactorManager reads ItemPrice and SpringStrength, and BackGroundManager reads the Color
 * fields.
 */
using UnityEngine;

public class Constants : MonoBehaviour {

	/// <summary>
	/// Marks no direction, outside the 0 to 3 range of the four direction codes below.
	/// </summary>
	public const int NONE = -1;
	
	public const int RightUp = 0;
	public const int LeftUp = 1;
	public const int RightDown = 2;
	public const int LeftDown = 3;
	
	public const float GroundWidth = 180.0f;
	public const float GroundScaleWidth = 200.0f;
	
	public const float AnimationSec = 0.1f;
	public const float GroundAnimationSec = 0.5f;
	
	public const float LightAnimationSec = 0.07f;
	
	public const int JumpNormal = 0;
	public const int JumpLong = 1;
	public const int JumpLight = 2;
	
	public const int ForwardLimit = 8;
	public const int BackLimit = 4;
	
	public const int RandLightCount = 35;
	public const int RandGoldCount = 18;
	
	public const int ItemPrice = 200;
	/// <summary>
	/// The same 200 as ItemPrice, held as text.
	/// </summary>
	public const string rewordPrice = "200";
	
	
	public const int HelpEnd = 30;
	
	/// <summary>
	/// Static rather than const, so its value can change at runtime.
	/// </summary>
	public static int AdTerm = 5;

	public const float SpringStrength = 8.0f;
		
	public const int LightItemCount = 100;
	// Character Main Color
	public static Color ColorBlueBG = new Vector4 (150F / 255F, 181 / 255F, 1, 1);
	/// <summary>
	/// Each Vector4 converts to a Color with channels from 0 to 1, so byte values are divided by
	/// 255; for example, 109/255 ≈ 0.43.
	/// </summary>
	public static Color ColorRedBG = new Vector4 (1, 109 / 255F, 109 / 255F, 1);
	public static Color ColorPurpleBG = new Vector4 (1, 109 / 255F, 225 / 255F, 1);
	public static Color ColorPinkBG = new Vector4 (250/255F,163/255F,225/255F, 1);
	public static Color ColorGreenBG = new Vector4 (43 / 255F, 158 / 255F, 119 / 255F, 1);
	public static Color ColorNightBG = new Vector4 (49 / 255F, 49 / 255F, 49 / 255F, 1);
	public static Color ColorLightNightBG = new Vector4(82 / 255F, 80 / 255F, 98 / 255F, 1);
	public static Color ColorGrayBG = new Vector4 (143 / 255F, 143 / 255F, 143 / 255F,1);
}
