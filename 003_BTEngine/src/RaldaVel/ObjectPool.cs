/*
 * Reuse pools. ObjectPoolBase<T> hands out recycled objects or makes new ones with its creator;
 * ObjectPool keeps one such pool per type and clears lists and string builders on Recycle.
 */
namespace RaldaVel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    public class ObjectPoolBase<T>
    {
        private Stack<T> mFree = new Stack<T>();
        private Delegate<T> mCreate;

        public ObjectPoolBase(Delegate<T> create)
        {
            mCreate = create;
        }

        public T Allot()
        {
            // Hands back the most recently recycled object first and creates a new one only when
            // the stack is empty.
            return mFree.Count > 0 ? mFree.Pop() : mCreate();
        }

        public void Recycle(T obj)
        {
            // Pushes without checking for duplicates, so recycling the same object twice lets two
            // Allot calls return it.
            mFree.Push(obj);
        }
    }

    public static class ObjectPool
    {
        /// <summary>
        /// The static generic class gives one pool per type argument T, created the first time that
        /// T is used.
        /// </summary>
        private static class Pool<T> where T : class, new()
        {
            public static ObjectPoolBase<T> instance = new ObjectPoolBase<T>(() => new T());
        }

        public static T Allot<T>() where T : class, new()
        {
            return Pool<T>.instance.Allot();
        }

        public static void Recycle<T>(T obj) where T : class, new()
        {
            // The pool is chosen by the type argument, so an object goes into the pool of the T it
            // was passed as. Lists and string builders are emptied before they are stored.
            IList list = obj as IList;
            if (list != null)
            {
                list.Clear();
            }
            StringBuilder sb = obj as StringBuilder;
            if (sb != null)
            {
                sb.Length = 0;
            }
            IObjectRecycle recycle = obj as IObjectRecycle;
            if (recycle != null)
            {
                recycle.OnObjectRecycle();
            }
            Pool<T>.instance.Recycle(obj);
        }
    }
}
