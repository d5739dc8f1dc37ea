using UnityEngine;

/// <summary>
/// The one T of the scene, made on its own object on first use when there is none.
/// </summary>
public static class Singleton<T> where T : MonoBehaviour, new() {
    static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return instance;
        }
    }
}
