/*
 * One-instance MonoBehaviour base. Each concrete T has its own static m_instance, which is set in
 * Awake and cleared in OnDestroy, and a second instance throws InvalidOperationException from
 * Awake. create builds a GameObject named after T under parent and adds the component, which runs
 * Awake and registers the instance.
 */
using System;
using UnityEngine;
using InvalidOperationException=System.InvalidOperationException;

namespace TalsaTo
{
    public class SingletonBase<T> : MonoBehaviour where T : SingletonBase<T>
    {
        private const string FORMAT_INVALID_OPERATION_EXCEPTION =
            "the {0} instantce has been set.";

        private static T m_instance;

        public SingletonBase()
        {
        }

        public static T create(GameObject parent)
        {
            GameObject gameObject = new GameObject(typeof(T).Name);
            gameObject.transform.parent = parent.transform;
            return gameObject.AddComponent<T>();
        }

        protected virtual void Awake()
        {
            if (m_instance != null)
            {
                throw new InvalidOperationException(
                    StringUtils.generateString(FORMAT_INVALID_OPERATION_EXCEPTION, typeof(T).Name));
            }

            m_instance = this as T;
        }

        protected virtual void OnDestroy()
        {
            m_instance = null;
        }

        public static T instance
        {
            get { return m_instance; }
        }
    }
}
