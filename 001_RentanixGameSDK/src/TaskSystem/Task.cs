/*
 * Base for cooperative tasks run by a TaskController. TaskInternalUpdate runs Initialize once on
 * its first call and then reports whether the task may run this frame. Sleep, Suspend and Resume
 * set the state it checks. Exit passes a result code to each child as ParentResultCode, hands the
 * children to the host to execute, then marks the task dead.
 */
using System.Collections.Generic;
using Rentanix.GameSDK.Base;

namespace Rentanix.GameSDK.TaskSystem
{
    /// <summary>
    /// タスクは実行できるクラスの基底クラスです。<br />
    /// 必要に応じて Release を使って解放処理を記述してください。
    /// </summary>
    public abstract class Task
    {
        #region Constructor
        protected Task() { }
        #endregion

        #region Private Fields
        internal TaskController host = null;
        internal int priority;
        internal Task parent;
        private bool inSuspend = false;
        private int sleepTime = 0;
        private bool alive = true;
        internal List<Task> child = new List<Task>();
        /// <summary>
        /// Keeps this initial value until Exit stores a real code.
        /// </summary>
        private int resultCode = -183183183;
        private int parentResultCode;
        internal bool isInitialized;
        #endregion

        #region Virtual Methods
        /// <summary>
        /// タスク初期化時に呼び出されます
        /// </summary>
        public virtual void Initialize() { }
        /// <summary>
        /// 内部状態更新
        /// </summary>
        public virtual void Internal() { }
        /// <summary>
        /// 画面を描画するルーチン
        /// </summary>
        public virtual void Draw() { }
        /// <summary>
        /// タスクを抜けるときに呼び出されます
        /// </summary>
        public virtual void Release() { }
        #endregion

        #region Public Properies
        /// <summary>
        /// タスクをホストしている TaskController の参照を得ます
        /// </summary>
        public TaskController Host
        {
            get { return host; }
        }

        /// <summary>
        /// このタスクが生存しているかを取得します
        /// </summary>
        public bool Alive
        {
            get
            {
                return alive;
            }
        }

        /// <summary>
        /// このタスクの終了コードを取得します
        /// </summary>
        public int ResultCode
        {
            get { return resultCode; }
        }
        /// <summary>
        /// 親タスクによって定義された、このタスクの終了コードを取得します
        /// </summary>
        public int ParentResultCode
        {
            get { return parentResultCode; }
        }

        /// <summary>
        /// タスクが動作する準備がなされているかを取得します
        /// </summary>
        public bool Ready
        {
            // Matches the checks in TaskInternalUpdate, but reading it does not count sleep down.
            get { return alive && !inSuspend && sleepTime == 0 && isInitialized; }
        }

        /// <summary>
        /// 現在のタスクの優先度を取得します
        /// </summary>
        public int Priority
        {
            get { return priority; }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// タスクの実行を行うルーチン
        /// </summary>
        /// <returns>
        /// true … 処理を行った
        /// false … 処理が行われなかった
        /// </returns>
        internal bool TaskInternalUpdate()
        {
            // Initialize runs on the first call even when the task is already dead or suspended,
            // because the checks come after it.
            if (!isInitialized)
            {
                Initialize();
                isInitialized = true;
            }
            if (!alive) return false;
            if (inSuspend) return false;
            // Sleep(3) makes three calls return false while counting 3 down to 0; the fourth
            // returns true.
            if (sleepTime > 0) { sleepTime--; return false; }

            return true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// タスク内で Sleep を管理します
        /// </summary>
        /// <param name="frames">スリープ待ち時間</param>
        public void Sleep(int frames)
        {
            // Replaces any remaining count rather than adding to it; Sleep(0) clears a pending
            // sleep.
            sleepTime = frames;
        }

        /// <summary>
        /// TaskController 上でタスクの更新を永久停止します
        /// </summary>
        /// <remarks>
        /// 解除には Resume を使用します
        /// </remarks>
        public void Suspend()
        {
            inSuspend = true;
        }

        /// <summary>
        /// Suspend されているタスクの更新を再開させます
        /// </summary>
        public void Resume()
        {
            inSuspend = false;
        }

        /// <summary>
        /// タスクを終了し、子タスクの実行を開始します
        /// </summary>
        /// <param name="resultCode">結果コード</param>
        public void Exit(int resultCode)
        {
            // Children are handed to the host before this task is marked dead, and host must be
            // set whenever child holds tasks.
            foreach (Task at in child)
            {
                at.parentResultCode = resultCode;
                host.ExecuteTask(at);
            }

            this.resultCode = resultCode;
            alive = false;
        }
        #endregion
    }
}
