/*
 * Runs the given action once on its first Internal call, then exits with code 0.
 */
using System;

namespace Rentanix.GameSDK.TaskSystem.Library
{
	/// <summary>
	/// デリゲートを一度だけ実行して終了するタスクです。
	/// </summary>
	public class SimpleTask : Task
	{
		private Action proc;

		public SimpleTask(Action proc)
		{
			this.proc = proc;
		}

		public override void Internal()
		{
			proc();
			Exit(0);
		}
	}
}
