// Stand-in for Addressables and ResourceManagement: prefabs come from the blank placeholders and are
// instantiated on the next frame; other assets asked for by name are blank objects of that name.
using System;
using System.Threading.Tasks;
using Stubs;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// Every load is queued on World.pending and finishes on a later frame, after which Completed
    /// handlers run; the non-generic handle wraps the same task and reads the same result.
    /// </summary>
    public struct AsyncOperationHandle
    {
        internal Task<object> task;
        internal Func<object> result;
        public Task<object> Task => task;
        public object Result => result?.Invoke();
    }

    public struct AsyncOperationHandle<T>
    {
        internal Op<T> op;
        public Task<T> Task => op.tcs.Task;
        public T Result => op.tcs.Task.IsCompletedSuccessfully ? op.tcs.Task.Result : default;
        public bool IsDone => op.tcs.Task.IsCompleted;
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add { op.completed += value; }
            remove { op.completed -= value; }
        }
        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<T> h)
        {
            var op = h.op;
            return new AsyncOperationHandle { task = op.tcs.Task.ContinueWith(t => (object)t.Result, TaskContinuationOptions.ExecuteSynchronously), result = () => op.tcs.Task.IsCompletedSuccessfully ? op.tcs.Task.Result : null };
        }
    }

    internal class Op<T>
    {
        internal readonly TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
        internal Action<AsyncOperationHandle<T>> completed;

        /// <summary>Runs the load on the next frame, then the Completed handlers and awaiting code.</summary>
        internal static AsyncOperationHandle<T> Next(Func<T> load)
        {
            var op = new Op<T>();
            World.pending.Add(() =>
            {
                try { op.tcs.SetResult(load()); } catch (Exception e) { op.tcs.SetException(e); Debug.LogException(e); }
                op.completed?.Invoke(new AsyncOperationHandle<T> { op = op });
                return true;
            });
            return new AsyncOperationHandle<T> { op = op };
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false) =>
            Op<GameObject>.Next(() =>
            {
                var template = Placeholders.Template(key.ToString()) ?? throw new InvalidOperationException("No placeholder for address " + key);
                return Object.Instantiate(template, parent, instantiateInWorldSpace);
            });

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : Object =>
            Op<T>.Next(() => Resources.Load<T>(key.ToString()));

        /// <summary>
        /// Unlike Addressables, which destroys the instance, this stub destroys nothing and only
        /// reports whether the object is alive.
        /// </summary>
        public static bool ReleaseInstance(GameObject instance) => instance != null;

        /// <summary>
        /// Downloads nothing: the handle is already done, with a null Result.
        /// </summary>
        public static AsyncOperationHandle DownloadDependenciesAsync(object key, bool autoReleaseHandle = false) =>
            new AsyncOperationHandle { task = System.Threading.Tasks.Task.FromResult<object>(null) };
    }
}
