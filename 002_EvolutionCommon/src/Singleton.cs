namespace Evolution
{
    /// <summary>
    /// One lazily created instance per type, shared by every caller.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get { return _instance ?? (_instance = new T()); }
        }
    }
}
