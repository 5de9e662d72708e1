/*
 * List of three usage tips; Next returns one at random and throws if the list has been emptied.
 */
namespace HMEdit
{
	public class InfoTips : System.Collections.Generic.List<string>
	{
		public InfoTips()
		{
			this.Add("You can use the mousewheel to set the brush size");
			this.Add("To zoom/dezoom, press ctrl + mousewheel");
			this.Add("The middle button can be used to scroll the map instead of the preview pane.");
		}

		public string Next()
		{
			System.Random rnd = new System.Random();
			return this[rnd.Next(this.Count)];
		}
	}
}
