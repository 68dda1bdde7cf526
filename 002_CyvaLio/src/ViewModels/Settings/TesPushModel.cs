/*
 * Plain holder for a Title and a Message, with no behavior.
 */
using System.Runtime.CompilerServices;

namespace CyvaLio.ViewModels.Settings
{
	public class TesPushModel
	{
		public TesPushModel() {}

		public string Title { get; set; }
		public string Message { get; set; }
	}
}
