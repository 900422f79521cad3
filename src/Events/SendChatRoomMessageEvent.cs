/*
 * Plain message, not an EvmevoBaseEvent, carrying chat room message text, its list of mentions and
 * a WPF document Paragraph.
 */
using System.Collections.Generic;
using RenveDex.Models;

namespace RenveDex.Events
{
	public class SendChatRoomMessageEvent
	{
		#region Public Properties

		public string Content
		{
			get;
			set;
		}

		public List<ChatRoomMention> ChatRoomMentions
		{
			get;
			set;
		}

		public System.Windows.Documents.Paragraph Paragraph
		{
			get;
			set;
		}

		#endregion
	}
}
