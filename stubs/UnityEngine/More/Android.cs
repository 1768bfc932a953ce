// Stand-in for the Unity engine (UnityEngine: AndroidJavaObject, AndroidJavaClass): only the members the game calls. No device: calls answer the type's default.
namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) => default;
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) => default;
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
    }
}
