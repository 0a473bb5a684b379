/*
 * Task whose four lifecycle steps (Initialize, Internal, Draw and Release) each call a delegate
 * given at construction, so a task can be defined without writing a subclass. A null delegate
 * turns its step into a no-op. Every delegate receives the task itself as its argument.
 */
namespace Rentanix.GameSDK.TaskSystem.Library
{
    /// <summary>
    /// デリゲートによりタスクの動作を定義するクラスです。
    /// </summary>
    public class DelegateTask : Task
    {
        DelegateTaskDelegate initializeProc;
        DelegateTaskDelegate internalProc;
        DelegateTaskDelegate drawProc;
        DelegateTaskDelegate releaseProc;
        /// <summary>
        /// 添付するタスクのデリゲートを指定する
        /// </summary>
        /// <param name="initializeProc">Initializeのタイミングで実行する処理（不要の場合はnull指定可）</param>
        /// <param name="internalProc">Internalのタイミングで実行する処理（不要の場合はnull指定可）</param>
        /// <param name="drawProc">Drawのタイミングで実行する処理（不要の場合はnull指定可）</param>
        /// <param name="releaseProc">Releaseのタイミングで実行する処理（不要の場合はnull指定可）</param>
        public DelegateTask(DelegateTaskDelegate initializeProc, DelegateTaskDelegate internalProc, DelegateTaskDelegate drawProc, DelegateTaskDelegate releaseProc)
        {
            this.initializeProc = initializeProc;
            this.internalProc = internalProc;
            this.drawProc = drawProc;
            this.releaseProc = releaseProc;
        }

        /// <summary>
        /// (返す動作です)
        /// </summary>
        public override void Initialize()
        {
            if (initializeProc != null)
            {
                // Because the task itself is passed in, one delegate can serve several tasks and
                // tell them apart.
                initializeProc(this);
            }
        }
        /// <summary>
        /// (返す動作です)
        /// </summary>
        public override void Internal()
        {
            if (internalProc != null)
            {
                internalProc(this);
            }
        }
        /// <summary>
        /// (返す動作です)
        /// </summary>
        public override void Draw()
        {
            if (drawProc != null)
            {
                drawProc(this);
            }
        }
        /// <summary>
        /// (返す動作です)
        /// </summary>
        public override void Release()
        {
            // Runs when the controller removes the task after it stops being Alive, since
            // InternalAll calls Release at that point.
            if (releaseProc != null)
            {
                releaseProc(this);
            }
        }

        /// <summary>
        /// デリゲートで指定可能なメソッドの型
        /// </summary>
        public delegate void DelegateTaskDelegate(Task this_);

    }
}
