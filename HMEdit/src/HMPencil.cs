/*
 * Plain stroke settings read by HMImage.Apply: centre, radius Size, Strength, Mode, and
 * Attenuation, where 10 fades the stroke to nothing at its rim.
 */
namespace HMEdit
{
	public class HMPencil
	{
		public int Size=0;
		public int Attenuation=0;
		public int Strength=0;
		public PencilMode Mode = PencilMode.Raise;
		public int X=0, Y=0;

		public void Set(PencilMode p_Mode, int p_X, int p_Y, int p_Size, int p_Strength, int p_Attenuation)
		{
			this.Mode = p_Mode;
			this.X = p_X;
			this.Y = p_Y;
			this.Size = p_Size;
			this.Strength = p_Strength;
			this.Attenuation = p_Attenuation;
		}

		public HMPencil()
		{
		}
	}
}
