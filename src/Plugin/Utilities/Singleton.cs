namespace Assets.Script.Plugin.Utilities
{
    /// <summary>
    /// One shared instance of T, created on first use. A class may derive from
    /// Singleton&lt;itself&gt; so that Instance reads on its own name.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }

        public static T GetInstance()
        {
            return Instance;
        }
    }
}
