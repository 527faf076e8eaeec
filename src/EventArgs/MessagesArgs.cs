/*
 * Carries one broadcast message: sender, addressee, title and an optional argument array.
 */
namespace AbyssMatchFever.Engine.EventArgs
{
	public class MessagesArgs
	{
		public string From { get; set; }
		public string To { get; set; }
		public string Title { get; set; }		
		public object[] Args {get;set;}
	}
}
