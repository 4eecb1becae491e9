/*
 * Base for popups that grow in whenever they are enabled and shrink out before deactivating. Each
 * tween raises a finished-showing or finished-hiding event when it ends, and exceptions from
 * subscribers are logged rather than propagated.
 */
using UnityEngine;
using System;

namespace IapExtension
{
	public abstract class PopupBase: MonoBehaviour
	{
		public delegate void OnPopupFinishedShowingCallback( object sender );

		public event OnPopupFinishedShowingCallback OnPopupFinishedShowingEvent;
		
		public delegate void OnPopupFinishedHidingCallback( object sender );

		public event OnPopupFinishedHidingCallback OnPopupFinishedHidingEvent;

		public void OnEnable()
		{
			Show();
		}

		public virtual void Show()
		{
			// Starts at 0.1 scale, so each enable replays the grow to 0.9 over 0.3 seconds.
			transform.localScale = new Vector3( 0.1f, 0.1f, 1f );	
						
			TweenScale.Begin( this.gameObject, 0.3f, new Vector3( 0.9f, 0.9f, 0.9f ) ).SetOnFinished( delegate{
				this.OnPopupFinishedShowing();
			} );
		}

		public virtual void Hide()
		{	
			TweenScale.Begin( this.gameObject, 0.3f, Vector3.zero ).SetOnFinished( delegate{
				
				NGUITools.SetActive( this.gameObject, false );
				// Restores full scale after deactivating, and the object stays at that scale until
				// Show sets 0.1 on the next enable.
				transform.localScale = Vector3.one;
				
				this.OnPopupFinishedHiding();
			} );
		}

		protected virtual void OnPopupFinishedShowing()
		{
			if( OnPopupFinishedShowingEvent != null )
			{
				try
				{
					OnPopupFinishedShowingEvent( this );
				}
				catch( Exception e )
				{
					Debug.LogException( e );
				}
			}
		}

		protected virtual void OnPopupFinishedHiding() 
		{
			if( OnPopupFinishedHidingEvent != null )
			{
				try
				{
					OnPopupFinishedHidingEvent( this );
				}
				catch( Exception e )
				{
					Debug.LogException( e );
				}
			}
		}

	}
}
