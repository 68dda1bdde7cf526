/*
 * A SQLite row for one push notification. The stored MessageAction string and the ignored
 * MessageActionType enum mirror each other: setting the enum writes its name into the string, and
 * setting the string parses it into the enum, ignoring case.
 */
using SQLite;
using System;

namespace CyvaLio.Services.PushNotification
{
	[Table("PushNotificationData")]
	public class PushNotificationData
	{
		[PrimaryKey, AutoIncrement, Column("_id")]
		public int Id { get; set; }
		public int CustomerId { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public bool FromBackground { get; set; }
		public bool Read { get; set; }
		private string _messageAction;
		public string MessageAction
		{
			get
			{
				return _messageAction;
			}
			set
			{
				_messageAction = value;
				// When parsing fails, TryParse sets the enum to its default value while the raw
				// string is kept, so the two properties can then disagree.
				_ = Enum.TryParse(value, true, out _messageActionType);
			}
		}

		private MessageActionType _messageActionType;
		[Ignore]
		public MessageActionType MessageActionType
		{
			get
			{
				return _messageActionType;
			}
			set
			{
				_messageActionType = value;
				_messageAction = value.ToString();
			}
		}
		public string MessageActionParameters { get; set; }
		public DateTime CreatedDate { get; set; }
	}
}
