// Stand-in for the maker's UI kit (Gokit/GoKit): only the members this project calls. The message box has
// one button, so it shows its text and answers OK at once.
using System;
using UnityEngine;

namespace Gokit
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T s_instance;
        public static T Instance { get { return s_instance ? s_instance : null; } }
        protected Singleton() { s_instance = this as T; }
    }

    public static class SingletonLauncher<T> where T : MonoBehaviour
    {
        public static T Instance { get { return Singleton<T>.Instance ?? new GameObject(typeof(T).Name).AddComponent<T>(); } }
    }

    public class GoScene : Singleton<GoScene>
    {
        public SceneList? m_scene;
        public void gotoScene(SceneList scene)
        {
            m_scene = scene;
            Debug.Log("Go to scene: " + scene);
        }
    }
}

namespace GoKit
{
    public class GoMessageBoxNGUI : Gokit.Singleton<GoMessageBoxNGUI>
    {
        public enum ButtonType { OK }
        public string m_text;
        public void Open(ButtonType type, string text, Action<ButtonType> callback)
        {
            m_text = text;
            Debug.Log("[message] " + text);
            callback(ButtonType.OK);
        }
        public static bool IsOpenMessageBox() { return false; }
    }

    public static class GoWaitingNGUI
    {
        public static void BeginLoading() { Debug.Log("Loading..."); }
        public static void EndLoading() { }
    }
}
