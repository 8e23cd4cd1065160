// Stands in for Cross Platform Native Plugins' VoxelBusters.Utility: the per-launch singletons behind NPBinding and NPSettings.
using UnityEngine;

namespace VoxelBusters.Utility
{
    public abstract class SingletonPattern<T> where T : SingletonPattern<T>, new()
    {
        static T instance;

        static SingletonPattern()
        {
            Engine.Resetting += () => instance = null;
        }

        public static T Instance => instance ??= new T();
    }
}
