/*
 * Creates each prefab in m_additionalMenus as a child of this object on Awake. GetMenu returns the
 * first created instance, in list order, that has a component of type T, or null when none does.
 */
using UnityEngine;
using System.Collections.Generic;

public class JALTAVELMenuManager : JALTAVELMonoBehaviour
{
	protected System.Collections.Generic.List < Transform >  m_menuInstances ;
	
	public List < Transform >  m_additionalMenus  =  new List < Transform > () ;
	
	protected override void  Awake ()
	{
		m_menuInstances  =  new List < Transform > () ;
		foreach  (  Transform  prefab  in  m_additionalMenus  )
		{
			Transform  instance  =  Instantiate ( prefab ) as Transform ;
			instance.parent  =  transform ;
			m_menuInstances.Add (  instance  ) ;
		}
	}

	public T  GetMenu < T > () where T : JALTAVELMenu
	{
		T ret  =  null ;
		foreach (  Transform  menutransform  in  m_menuInstances  )
		{
			ret  =  menutransform.GetComponent < T > () ;
			if  (  ret  )
			{
				return  ret ;
			}
		}
		return ret ;
	}
	
	
	
}
