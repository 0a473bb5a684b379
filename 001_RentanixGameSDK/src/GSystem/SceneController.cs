/*
 * Holds the running scene. ChangeScene only records the next scene; the switch happens at the
 * start of the next frame's update, where the next scene is initialized before its first Internal,
 * and the scene that is left is disposed when the caller asked for it.
 */
using System;

namespace Rentanix.GameSDK.GSystem
{
	/// <summary>
	/// シーンの切り替えを管理します。
	/// </summary>
	public class SceneController : IDisposable
	{
		private Scene current;
		private Scene next;
		private bool disposeCurrent;

		internal SceneController(Scene start)
		{
			next = start;
		}

		/// <summary>
		/// 現在のシーンを取得します。
		/// </summary>
		public Scene CurrentScene
		{
			get { return current; }
		}

		/// <summary>
		/// 次のフレームから指定したシーンに切り替えます。
		/// </summary>
		/// <param name="scene">次のシーン</param>
		/// <param name="disposeCurrent">今のシーンを破棄する場合は true</param>
		public void ChangeScene(Scene scene, bool disposeCurrent)
		{
			this.next = scene;
			this.disposeCurrent = disposeCurrent;
		}

		internal void Update()
		{
			if (next != null)
			{
				Scene left = current;
				current = next;
				next = null;
				if (left != null && disposeCurrent) left.Dispose();
				current.Initialize();
			}
			current.Internal();
		}

		internal void Draw()
		{
			if (current != null) current.Draw();
		}

		public void Dispose()
		{
			if (current != null) current.Dispose();
		}
	}
}
