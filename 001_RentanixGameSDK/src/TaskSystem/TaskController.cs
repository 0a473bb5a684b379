/*
 * Keeps running tasks in one linked list ordered by priority and drives them each frame.
 * InternalAll advances the listed tasks and drops finished ones, then runs Internal on the ready
 * ones, and DrawAll draws every listed task. AddTask starts a tree under a throwaway Nop root,
 * puts the given task into the list and returns a TaskAppendContext whose cursor extends that tree
 * with children and siblings. Every attached task gets this controller as host, the tree's
 * priority and, when named, an entry in the name table. Disposable tasks are collected so that
 * Dispose can free them together.
 */
using System;
using System.Collections.Generic;
using Rentanix.GameSDK.GSystem;

namespace Rentanix.GameSDK.TaskSystem
{
    /// <summary>
    /// タスクシステムの管理役となるクラス
    /// </summary>
    public class TaskController : Task, IDisposable
    {
        /// <summary>
        /// Running tasks, kept in ascending priority order by ExecuteTask; tasks of equal priority
        /// stay in the order they were inserted.
        /// </summary>
        private LinkedList<Task> taskList = new LinkedList<Task>();

        /// <summary>
        /// Name lookup for GetNamedTask; registering a name again replaces the earlier task.
        /// </summary>
        private Dictionary<String, Task> taskDict = new Dictionary<String, Task>();
        /// <summary>
        /// 保持している全てのタスクから、IDisposableなタスクへの参照を保持するリスト。
        /// このインスタンスのDisposeの際に自動で解放される。
        /// </summary>
        internal List<IDisposable> disposableChild = new List<IDisposable>();

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public TaskController()
        {
        }

        /// <summary>
        /// 保持する全てのタスクの内部情報更新を行います。
        /// </summary>
        /// <remarks>
        /// Releaseの呼び出しもこのタイミングで行います。
        /// </remarks>
        public void InternalAll()
        {
            // First pass: advance each task's internal state, and unlink tasks that are no longer
            // Alive, calling Release on each before it is removed.
            LinkedListNode<Task> node = taskList.First;
            while (node != null)
            {
                // Taking the successor before the update also keeps the walk valid after the
                // current node is removed.
                LinkedListNode<Task> nextnode = node.Next;              //直後に追加されたものは実行しない
                node.Value.TaskInternalUpdate();
                if (!node.Value.Alive)
                {
                    node.Value.Release();
                    node.List.Remove(node);
                }
                node = nextnode;
            }

            // Second pass runs Internal only on tasks that report Ready; tasks removed above are
            // no longer in the list, so they never reach this loop.
            for (node = taskList.First; node != null; node = node.Next)
            {
                if (node.Value.Ready)
                {
                    node.Value.Internal();
                }
            }
        }

        /// <summary>
        /// 保持する全てのタスクの描画を行います。
        /// </summary>
        public void DrawAll()
        {
            // Every listed task draws in ascending priority order, so tasks with higher priority
            // values are drawn later. A task whose Initialize has not run yet, such as a child
            // queued by the second pass, is not drawn until it has.
            for (LinkedListNode<Task> node = taskList.First; node != null; node = node.Next)
            {
                if (node.Value.isInitialized)
                {
                    node.Value.Draw();
                }
            }
        }

        /// <summary>
        /// 子を持つタスクの管理用クラス
        /// </summary>
        public class TaskAppendContext
        {
            /// <summary>
            /// Cursor on the task appended most recently: AppendNext nests the next task under it,
            /// and AppendWith places the next task beside it.
            /// </summary>
            Task lastAppended;
            TaskController host;
            /// <summary>
            /// Priority copied onto every task attached through this context.
            /// </summary>
            int priority;

            internal TaskAppendContext(TaskController host, int priority, Task root)
            {
                this.priority = priority;
                this.lastAppended = root;
                this.host = host;
                root.priority = priority;
            }

            /// <summary>
            /// 現在のタスクの後に、新しいタスクを最後の子に追加します。
            /// </summary>
            /// <remarks>
            /// また、nameが指定されている場合は、タスクを管理下におくと同時に、名前付きで取得できるようになります。
            /// 追加されたタスクは、優先度が自動で設定されます。
            /// </remarks>
            public TaskAppendContext AppendNext(Task task, String name)
            {
                // Climbs to the root so the whole subtree of the passed task is attached, and so
                // the host check catches a tree that has already been placed.
                while (task.parent != null)
                {
                    task = task.parent;
                }
                if (task.host != null)
                {
                    throw new InvalidOperationException("このタスクは既にAppendされています。");
                }
                if (name != null)
                {
                    host.taskDict[name] = task;
                }
                if (task is IDisposable)
                {
                    host.disposableChild.Add((IDisposable)task);
                }
                task.host = host;
                // The new root becomes the last child of the cursor, and the cursor moves down
                // onto it, so chained AppendNext calls build a chain of nested children.
                task.parent = this.lastAppended;
                task.priority = priority;
                this.lastAppended.child.Add(task);
                this.lastAppended = task;
                return this;
            }
            /// <summary>
            /// 現在のタスクの後に、新しいタスクを最後の子に追加します。
            /// </summary>
            /// <remarks>追加されたタスクは、優先度が自動で設定されます。</remarks>
            public TaskAppendContext AppendNext(Task task)
            {
                return AppendNext(task, null);
            }
            /// <summary>
            /// 現在のタスクと同じレベルに、新しいタスクを追加します。
            /// </summary>
            /// <remarks>
            /// また、nameが指定されている場合は、タスクを管理下におくと同時に、名前付きで取得できるようになります。
            /// 追加されたタスクは、優先度が自動で設定されます。
            /// </remarks>
            public TaskAppendContext AppendWith(Task task, String name)
            {
                while (task.parent != null)
                {
                    task = task.parent;
                }
                if (task.host != null)
                {
                    throw new InvalidOperationException("このタスクは既にAppendされています。");
                }
                if (name != null)
                {
                    host.taskDict[name] = task;
                }
                if (task is IDisposable)
                {
                    host.disposableChild.Add((IDisposable)task);
                }
                task.host = host;
                // The cursor's parent takes the new task as a further child, so the cursor must
                // have a parent; after any AppendNext it always does.
                task.parent = this.lastAppended.parent;
                task.priority = priority;
                this.lastAppended.parent.child.Add(task);
                this.lastAppended = task;
                return this;
            }
            /// <summary>
            /// 現在のタスクと同じレベルに、新しいタスクを追加します。
            /// </summary>
            /// <remarks>追加されたタスクは、優先度が自動で設定されます。</remarks>
            public TaskAppendContext AppendWith(Task task)
            {
                return AppendWith(task, null);
            }

        }

        /// <summary>
        /// Placeholder task that exits as soon as it is initialized; it is the invisible root of
        /// each new tree and also the task of an empty tree.
        /// </summary>
        private class Nop : Task
        {
            public override void  Initialize()
            {
                 Exit(0);
            }
        }

        /// <summary>
        /// 新しく実行するタスクを新規ツリーの開始点とする
        /// TaskAppendContextを返します。
        /// </summary>
        /// <param name="priority">新しいルートに設定する優先度</param>
        /// <param name="task">ツリーのルートとなるタスク</param>
        /// <param name="name">意味を持たせる場合はタスクにつける名前</param>
        /// <returns></returns>
        public TaskAppendContext AddTask(int priority, Task task, String name)
        {
            task.priority = priority;
            // The tree hangs under a fresh Nop that is never put in the list; only the given task
            // is queued to run, and later tasks are attached through the returned context.
            TaskAppendContext tac = new TaskAppendContext(this, priority, new Nop());
            if (task != null)
            {
                tac.AppendNext(task, name);
            }
            this.ExecuteTask(task);
            return tac;
        }
        /// <summary>
        /// 新しく実行するタスクを新規ツリーの開始点とする
        /// TaskAppendContextを返します。
        /// </summary>
        /// <param name="priority">新しいルートに設定する優先度</param>
        /// <param name="task">ツリーのルートとなるタスク</param>
        public TaskAppendContext AddTask(int priority, Task task)
        {
            return AddTask(priority, task, null);
        }
        /// <summary>
        /// 空のタスクツリーのみを作る場合に呼び出します。
        /// TaskAppendContextを返します。
        /// </summary>
        /// <param name="priority">優先度</param>
        public TaskAppendContext AddTask( int priority )
        {
            return AddTask(priority, new Nop(), null);
        }

        /// <summary>
        /// Inserts before the first task whose priority is strictly greater. Example: with
        /// priorities 1, 3, 3, 5, a new task of priority 3 gives 1, 3, 3, 3, 5, with the new task
        /// after the older 3s.
        /// </summary>
        internal void ExecuteTask(Task task)
        {
            LinkedListNode<Task> insertionPoint = taskList.First;
            while (insertionPoint != null && insertionPoint.Value.Priority <= task.priority)
            {
                insertionPoint = insertionPoint.Next;
            }
            if (insertionPoint != null)
            {
                taskList.AddBefore(insertionPoint, task);
            }
            else
            {
                taskList.AddLast(task);
            }
        }

        /// <summary>
        /// 名前付きのタスクを探します。
        /// </summary>
        /// <param name="name">探すタスクの名前</param>
        /// <returns>見つからなかった場合はnullを返します。</returns>
        public Task GetNamedTask(String name)
        {
            // Returns null when the name was never registered.
            if (!taskDict.ContainsKey(name))
            {
                return null;
            }
            return taskDict[name];
        }

        /// <summary>
        /// (返す動作です)
        /// </summary>
        public override void Internal()
        {
            InternalAll();
        }

        /// <summary>
        /// (返す動作です)
        /// </summary>
        public override void Draw()
        {
            DrawAll();
        }

        /// <summary>
        /// タスクシステム内の IDisposable リソースをすべて、Disposeします。
        /// </summary>
        /// <remarks>
        /// 一番大元のTaskControllerでこのメソッドを呼べば、
        /// ツリー全体の必要リソースを寄せることができます
        /// </remarks>
        public void Dispose()
        {
            // Disposes every disposable task attached through any context of this controller;
            // clearing the list afterwards makes a second Dispose do nothing.
            foreach (IDisposable res in disposableChild)
            {
                res.Dispose();
            }
            disposableChild.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
