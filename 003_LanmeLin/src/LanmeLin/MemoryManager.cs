using System;

namespace LanmeLin
{
    public static class MemoryManager
    {

        static MemoryManager()
        {
        }

        public static void AddNewType<T>( T newType ) 
        {
        }

        public static T GetNewInstance<T>()
        {
            return default(T);
        }

        public static void ReturnInstanceTo<T>( T item ) 
        {
        }

    }

    /// <summary>
    /// This version of memory manager is tidier to use but a little 
    /// bit slower to call, if you have speed considerations, then
    /// consider just using the non-template reals.
    /// </summary>
    public static class MemoryManager<T> where T : new()
    {
        static MemoryManager()
        {
        }

        public static T New() 
        {
            if (default(T) != null)
            {
                return default(T);
            }
            else
            {
                return Activator.CreateInstance<T>();
            }
        }

        public static void Return( T itemToBeCached )
        {

        }

        public static void RegisterInitialisingFunction( ) { }

    }

}
