/*
 * A per-frame snapshot of one player's controls. The direction is -1 for none or 0–3, and there
 * are three action flags. UserInput fills them from seven consecutive buttons starting at its
 * offset.
 */
namespace MFiY.GObjects
{
	using Rentanix.GameSDK.GSystem;

	abstract class Input
	{
		public int Direction;
		public bool Spel;
		public bool Shot;
		public bool Clear;

		public abstract void Update();
	}

	class UserInput : Input
	{
		int offset;
		public UserInput(int offset)
		{
			this.offset = offset;
		}

		public override void Update()
		{
			// Everything is reset each update, so action flags last only one frame. Directions use
			// Pressed (held), while actions use Pushed. Later checks win, so holding buttons 0 and
			// 3 together gives Direction 3.
			Direction = -1;
			Spel = Shot = Clear = false;
			if (GSDK.DInput.ButtonsState[offset + 0].Pressed)
			{
				Direction = 0;
			}
			if (GSDK.DInput.ButtonsState[offset + 1].Pressed)
			{
				Direction = 1;
			}
			if (GSDK.DInput.ButtonsState[offset + 2].Pressed)
			{
				Direction = 2;
			}
			if (GSDK.DInput.ButtonsState[offset + 3].Pressed)
			{
				Direction = 3;
			}
			if (GSDK.DInput.ButtonsState[offset + 4].Pushed)
			{
				Spel = true;
			}
			if (GSDK.DInput.ButtonsState[offset + 5].Pushed)
			{
				Shot = true;
			}
			if (GSDK.DInput.ButtonsState[offset + 6].Pushed)
			{
				Clear = true;
			}
		}
	}
}
