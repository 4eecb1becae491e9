/*
 * Popup that displays a message, optionally with a font size and color. Both Configure overloads
 * do nothing when messageLabel is unassigned, and the close button runs PopupBase's animated hide.
 */
using UnityEngine;
using IapExtension;

// 消息弹窗类
namespace IapExtension
{
	public class MessagePopup : PopupBase
	{
		// 字符串内容标签
		public UILabel messageLabel;
		
		// 关闭按钮
		public UIButton closeButton;
		

		public void Configure( string message )
		{
			if( messageLabel != null )
			{
				messageLabel.text = message;
			}
		}
		
		public void Configure( string message, int fontSize, Color color )
		{
			if( messageLabel != null )
			{
				messageLabel.text = message;
				messageLabel.color = color;
				messageLabel.fontSize = fontSize;
			}
		}
		
		
		//关闭按钮点击事件
		public void OnCloseButtonClicked()
		{
			Hide();
		}
		
		public void Hide()
		{
			base.Hide();
		}
	}
	
}
