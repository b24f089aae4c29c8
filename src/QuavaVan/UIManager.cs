using System.Collections.Generic;
using UnityEngine;

namespace QuavaVan
{
	/// <summary>
	/// Keeps one instance of each screen. The prefab at the type's path is loaded and instantiated
	/// under "UI Root" on first use; Loading destroys this singleton between scenes.
	/// </summary>
	public class UIManager
	{
		private Dictionary<UIType, GameObject> _uiDictionary = new Dictionary<UIType, GameObject>();

		private UIManager()
		{
		}

		public GameObject GetSingleUI(UIType uiType)
		{
			GameObject ui;
			if (!this._uiDictionary.TryGetValue(uiType, out ui) || ui == null)
			{
				ui = (GameObject)Object.Instantiate(Resources.Load(uiType.Path));
				ui.transform.parent = GameObject.Find("UI Root").transform;
				ui.name = uiType.Name;
				this._uiDictionary[uiType] = ui;
			}
			return ui;
		}
	}
}
