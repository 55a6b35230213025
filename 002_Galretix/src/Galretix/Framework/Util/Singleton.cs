using UnityEngine;

namespace Galretix.Framework.Util
{
	/// <summary>
	/// Base of the app-wide managers (T is the subclass): one live T, kept over scene loads.
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		/// <summary>
		/// The registered live T; when there is none, a new GameObject carrying a T is made, whose
		/// Awake registers it.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Registers this object as the instance and keeps it over scene loads; a second one
		/// destroys its GameObject. Subclasses that declare Awake call base.Awake().
		/// </summary>
		protected virtual void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = this as T;
			DontDestroyOnLoad(gameObject);
		}
	}
}
