/*
 * Lazily created instance per type: Instance builds one on first access, even through a private
 * constructor, and Destroy clears it so the next access builds a new one.
 */
using System;

namespace QuavaVan
{
	public static class MSingleton<T> where T : class
	{
		private static T _instance;

		public static void Create()
		{
			MSingleton<T>._instance = (T)Activator.CreateInstance(typeof(T), true);
		}

		public static T Instance
		{
			get
			{
				if (MSingleton<T>._instance == null)
				{
					MSingleton<T>.Create();
				}
				return MSingleton<T>._instance;
			}
		}

		public static void Destroy()
		{
			MSingleton<T>._instance = null;
		}
	}
}
