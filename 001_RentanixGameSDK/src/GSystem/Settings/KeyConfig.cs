/*
 * Holds default key bindings as three public arrays: named actions, player slots and packed
 * integer entries.
 */
namespace Rentanix.GameSDK.GSystem.Settings
{
	/// <summary>
	/// キーコンフィグの設定を記憶するクラスです。
	/// </summary>
	public class KeyConfig
	{
		/// <summary>
		/// Index 4 is null, so from index 5 on the index runs one ahead of the code: Action1 sits
		/// at index 5 with code 4.
		/// </summary>
		public KCEntry[] Actions = {
			new KCEntry("Up",     0),
			new KCEntry("Down",   1),
			new KCEntry("Left",   2),
			new KCEntry("Right",  3),
			null,
			new KCEntry("Action1",4),
			new KCEntry("Action2",5),
			new KCEntry("Action3",6),
			new KCEntry("Action4",7)
		};

		/// <summary>
		/// A player's main and sub slots share one value: 0 for 1P and 16 for 2P.
		/// </summary>
		public KCEntry[] Types = {
			new KCEntry("1P",      0),
			new KCEntry("1P(Sub)", 0),
			new KCEntry("2P",     16),
			new KCEntry("2P(Sub)",16)
		};

		/// <summary>
		/// The first eight entries OR a constant into a DirectInput key code, and the last eight
		/// are plain constants.
		/// </summary>
		public int[] Entries = {
			(int)Microsoft.DirectX.DirectInput.Key.UpArrow,
			0x01010000|(int)Microsoft.DirectX.DirectInput.Key.DownArrow,
			0x02020000|(int)Microsoft.DirectX.DirectInput.Key.LeftArrow,
			0x03030000|(int)Microsoft.DirectX.DirectInput.Key.RightArrow,

			0x05050000|(int)Microsoft.DirectX.DirectInput.Key.Z,
			0x06060000|(int)Microsoft.DirectX.DirectInput.Key.X,
			0x07070000|(int)Microsoft.DirectX.DirectInput.Key.C,
			0x08080000|(int)Microsoft.DirectX.DirectInput.Key.V,

			0x10000100,
			0x11010101,
			0x12020102,
			0x13030103,
			0x15050104,
			0x16060105,
			0x17070106,
			0x18080107
		};

		public KeyConfig()
		{
		}
	}
}
