// Stand-in for Unity's Addressables (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement): assets come from a key registry the host fills.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.AddressableAssets.ResourceLocators;

namespace UnityEngine.AddressableAssets
{
    public class InvalidKeyException : Exception
    {
        public object Key { get; }
        public Type Type { get; }
        public InvalidKeyException(object key, Type type) : base($"Exception of type '{typeof(InvalidKeyException).FullName}' was thrown., Key={key}, Type={type}") { Key = key; Type = type; }
    }

    /// <summary>
    /// Stand-in entry: Addressables.Register(key, asset) makes a key loadable. Loads complete at once; a key that nothing
    /// registered fails as in Addressables (Status Failed, Result null, InvalidKeyException logged).
    /// </summary>
    public static class Addressables
    {
        sealed class Locator : IResourceLocator
        {
            internal readonly Dictionary<object, Object> m_Assets = new Dictionary<object, Object>();
            public IEnumerable<object> Keys => m_Assets.Keys;
        }
        static readonly Locator s_Locator = new Locator();

        public static void Register(object key, Object asset) => s_Locator.m_Assets[key] = asset;
        public static IEnumerable<IResourceLocator> ResourceLocators { get { yield return s_Locator; } }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            if (key != null && s_Locator.m_Assets.TryGetValue(key, out var asset) && asset is TObject t)
                return new AsyncOperationHandle<TObject>(t, AsyncOperationStatus.Succeeded, null);
            var e = new InvalidKeyException(key, typeof(TObject));
            Debug.LogException(e);
            return new AsyncOperationHandle<TObject>(default, AsyncOperationStatus.Failed, e);
        }
        /// <summary>
        /// Does nothing here, unlike Addressables, which lowers the asset's reference count and can
        /// unload it.
        /// </summary>
        public static void Release<TObject>(TObject obj) { }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None = 0, Succeeded = 1, Failed = 2 }

    public struct AsyncOperationHandle<TObject>
    {
        internal AsyncOperationHandle(TObject result, AsyncOperationStatus status, Exception exception)
        { Result = result; Status = status; OperationException = exception; }
        public bool IsDone => Status != AsyncOperationStatus.None;
        public TObject Result { get; }
        public AsyncOperationStatus Status { get; }
        public Exception OperationException { get; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    /// <summary>Only imported by src/.</summary>
    public interface IResourceLocation { }
}

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
        IEnumerable<object> Keys { get; }
    }
}
