/*
 * Reads a typed custom property from a PhotonView owner's player properties. It returns
 * offlineValue in offline mode and defaultValue when the view, owner or key is missing.
 */
using UnityEngine;

public class HelperNetWork
{
	 
	 
		public static T GetCustomProperty<T>(PhotonView view, string property, T offlineValue, T defaultValue)
	 {
		if (PhotonNetwork.offlineMode)
		{
			return  offlineValue;
		}
		else if (view != null && view.owner != null && view.owner.customProperties.ContainsKey(property))
		{
			return (T)view.owner.customProperties[property];
		} 
		 else
		 {
			return defaultValue;
		}
	}
	
	
	public static void SetCustomProperty<T>(PhotonView view, string property, T offlineValue, T defaultValue)
	{
		if (PhotonNetwork.offlineMode)
		{
			 
		}
	}
}
