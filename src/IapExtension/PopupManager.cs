/*
 * Loads popup prefabs from Resources by type name and either returns a fresh instance on each call
 * or reuses one cached instance per type. Cached instances start deactivated and are created under
 * a lock. If they have no parent, they are attached to the first UIRoot in the scene while keeping
 * their local transform.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using IapExtension;

namespace IapExtension
{

	public class PopupManager : Singleton<PopupManager>
	{
		private readonly Dictionary<String, GameObject> _popupDict = new Dictionary<string, GameObject>();
	
		private readonly object _updatePopupDictLock = new object();

		public T GetPopup<T>( bool useExisting ) where T : PopupBase
		{
			// For MessagePopup this yields IAP-MessagePopup under IapExtension/Prefabs/Popups/.
			String popupName = "IAP-" + typeof( T ).Name;
			
			String prefabPath = "IapExtension/Prefabs/Popups/" + popupName;

			// Fresh instances are not cached, deactivated or parented, so an active prefab shows
			// through OnEnable as soon as it is instantiated.
			if( !useExisting )
			{
				//Load Resource
				GameObject popup = InternalGetPopup( prefabPath );

				if( popup == null )
				{
					Debug.LogWarning( "Could not load ShopChargePopup prefab: " + prefabPath );
					return null;
				}

				T popupScript = popup.GetComponent<T>();

				if( popupScript == null )
				{
					Debug.LogWarning( "The popup component is missing core component. PrefabPath = " + prefabPath );
					UnityEngine.Object.Destroy( popup );
					return null;
				}

				// 返回Popup
				return popupScript;
			}
			else
			{
				GameObject popup;
				T popupScript;

				lock( _updatePopupDictLock )
				{
					// A cached entry whose object has been destroyed compares equal to null under
					// Unity's rules, so it is reloaded and overwritten.
					if( _popupDict.TryGetValue( popupName, out popup ) && popup != null )
					{
						// 取出popup的脚本
						popupScript = popup.GetComponent<T>();
					}
					else
					{
						//Load Resource
						popup = InternalGetPopup( prefabPath );
						
						if( popup == null )
						{
							Debug.LogWarning( "Could not load ShopChargePopup prefab: " + prefabPath );
							return null;
						}

						// 禁用内容
						NGUITools.SetActive( popup, false );

						// 获得脚本
						popupScript = popup.GetComponent<T>();
				
						if( popupScript == null )
						{
							Debug.LogWarning( "The popup component is missing core component. PrefabPath = " + prefabPath );
							UnityEngine.Object.Destroy( popup );
							return null;
						}

						_popupDict[popupName] = popup;
					}
						
					// 获得此物体的Parent
					if( popup.transform.parent == null )
					{
						// 这里为了解决预览Popup缺少UIRoot问题
						// Hack: 优先使用list的第一个作为选定目标
						UIRoot uiRoot = ( UIRoot.list.Count > 0 ? UIRoot.list[0] : null );
					
						if( uiRoot == null )
						{
							Debug.LogWarning( "No UIRoot found in the scene. Popup positioning may be incorrect." );
						}
						else
						{
							// 添加到UIRoot上
							// 记录原有的变换
							Vector3 originalPosition = popup.transform.localPosition;
							Quaternion originalRotation = popup.transform.localRotation;
							Vector3 originalScale = popup.transform.localScale;

							// Assigning transform.parent keeps the world transform and so changes
							// the local values, which is why the saved local position, rotation
							// and scale are written back.
							popup.transform.parent = uiRoot.gameObject.transform;

							// 还原变换
							popup.transform.localPosition = originalPosition;
							popup.transform.localRotation = originalRotation;
							popup.transform.localScale = originalScale;
						}
					}

					return popupScript;
				}
			}
		}
		
		private GameObject InternalGetPopup( string prefabPath )
		{
			GameObject prefabObject = Resources.Load( prefabPath ) as GameObject;
			
			if( prefabObject == null )
			{
				return null;
			}
			
			return UnityEngine.Object.Instantiate<GameObject>( prefabObject );
		}	
	}
}
