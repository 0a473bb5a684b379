/*
 * Asks the base Task to sleep for the given number of frames in Initialize; Internal then exits
 * with code 0.
 */
namespace Rentanix.GameSDK.TaskSystem.Library
{
	/// <summary>
	/// 指定したフレーム数待ってから終了し、子タスクを実行させるタスクです。
	/// </summary>
	public class Sleep : Task
	{
		private int frames;

		public Sleep(int frames)
		{
			this.frames = frames;
		}

		public override void Initialize()
		{
			base.Sleep(frames);
		}

		public override void Internal()
		{
			Exit(0);
		}
	}
}
