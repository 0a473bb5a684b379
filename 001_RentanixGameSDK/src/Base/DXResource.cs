/*
 * Releases a graphics resource at most once, whether Dispose is called directly or the finalizer
 * runs. Dispose first disposes linked children that are still alive, then calls the subclass's
 * Release, then marks the object disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Rentanix.GameSDK.Base
{
    /// <summary>
    /// DirectXリソースの基本型です。
    /// </summary>
    public abstract class DXResource: IDisposable
    {
        /// <summary>
        /// 継承先クラスのリソースを破棄します。
        /// </summary>
        protected abstract void Release();
        /// <summary>
        /// Dispose()が被呼出済みの状態で呼出した場合、
        /// ObjectDisposedExceptionを出力します。
        /// </summary>
        [Conditional("DEBUG")]
        protected void CheckAlive()
        {
            // The Conditional attribute strips every call to this method outside DEBUG builds, so
            // release builds never check.
            if (disposed) throw new ObjectDisposedException(GetType().ToString(),
                                    "オブジェクトは既に破棄されています。");
        }
        private bool disposed = false;
        /// <summary>
        /// Dispose()が被呼出されているかを返却します。
        /// </summary>
        public bool Disposed
        {
            get
            {
                return disposed;
            }
        }
        /// <summary>
        /// リソースを明示的に解放します。
        /// </summary>
        public void Dispose()
        {
            // Repeated calls return here, so Release runs at most once.
            if (disposed) return;
            // Children are disposed newest first; a child already collected or already disposed is
            // skipped, and the stack always ends empty.
            while (childResources.Count > 0)
            {
                WeakReference wr = childResources.Pop();
                DXResource res = wr.Target as DXResource;
                if (res != null && !res.Disposed) res.Dispose();
            }
            Release();
            disposed = true;
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 参照を失ったリソース解放時に呼ばれます。
        /// </summary>
        ~DXResource()
        {
            Dispose();
        }

        private Stack<WeakReference> childResources = new Stack<WeakReference>();

        /// <summary>
        /// 参照保持リソースを設定します。
        /// </summary>
        public void AssociateResource(DXResource res)
        {
            // The weak reference does not keep the child alive, and linking the same child twice
            // only skips it the second time.
            childResources.Push(new WeakReference(res));
        }
    }
}
