using UnityEngine;

namespace DravatroExtensionMethods
{
	public static class GameObjectExtensions
	{
		// Met l'objet et tous ses enfants sur la couche donnee
		public static void SetLayerRecursively(this GameObject i_Object, int i_Layer)
		{
			i_Object.layer = i_Layer;
			foreach (Transform l_Child in i_Object.transform)
			{
				l_Child.gameObject.SetLayerRecursively(i_Layer);
			}
		}
	}
}
