/*
 * Holds an editable height map and its coloured preview. Each height, 0 to 255, sits in m_HMBuffer
 * as the same byte in the blue, green and red positions. m_Buffer holds the palette colour for
 * each height, and UpdateImage normally copies it into CurImage. Init sizes the buffers, bitmap
 * and palette, and can fill them from random strokes or from summed smooth noise. Apply, Offset
 * and LoadFromFile change heights and rewrite the matching colours, while SetWaterLevel rebuilds
 * the palette and then recolours every pixel.
 */
namespace HMEdit
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Windows.Forms;
	using Sybevan.Logs;

	public class HMImage
	{
		public const int WaterColor = 0x5555DD;

		public Bitmap CurImage;
		int[] m_Buffer;
		int[] m_HMBuffer;
		int m_WaterLevel = 10;
		public int WaterLevel
		{
			set { SetWaterLevel(value); }
			get { return m_WaterLevel; }
		}
		public int Width = 128, Height = 128;
		public bool TextureLoop = true;
		Random m_Rand = new Random();
		int[] m_Palette = new int[256];
		#region Palette color
		Color DeepWater = Color.DarkBlue;
		Color SurfaceWater = Color.Aqua;
		Color VeryLowAlt = Color.DarkGreen;
		Color LowAlt = Color.Green;
		Color MedAlt = Color.Gray;
		Color HighAlt = Color.SlateGray;
		Color VeryHighAlt = Color.White;
		#endregion

		public HMImage()
		{
			Init(Width, Height, TextureLoop, m_WaterLevel, GenerationMethod.None, 0, 255);
		}

		/// <summary>
		/// Replaces the buffers and bitmap, so earlier heights are lost. The palette is built first
		/// because both generators index it by height. With GenerationMethod.None, every height
		/// stays 0.
		/// </summary>
		internal void Init(int p_Width, int p_Height, bool p_Loopable, int p_WaterLevel, GenerationMethod p_GenerationMethod, int p_MinHeight, int p_MaxHeight)
		{
			Width = p_Width;
			Height = p_Height;
			m_WaterLevel = p_WaterLevel;
			TextureLoop = p_Loopable;
			CurImage = new Bitmap(Width, Height, PixelFormat.Format32bppRgb);
			m_Buffer = new int[Width * Height];
			m_HMBuffer = new int[Width * Height];
			RebuildPalette();

			if(p_GenerationMethod == GenerationMethod.Random)
			{
				RandomGenerate(p_MinHeight, p_MaxHeight);
			}
			else if(p_GenerationMethod == GenerationMethod.Perlin)
			{
				PerlinGenerate(p_MinHeight, p_MaxHeight);
			}
		}

		/// <summary>
		/// Raises 255 random discs: radius below Width/2, strength -10..14 where a negative value
		/// digs, attenuation 0..9. It then smooths the central disc of radius Width/2 and adds
		/// strength-5 noise to it, refreshing the image once at the end.
		/// </summary>
		private void RandomGenerate(int p_MinHeight, int p_MaxHeight)
		{
			Array.Clear(m_Buffer, 0, m_Buffer.Length);
			Array.Clear(m_HMBuffer, 0, m_HMBuffer.Length);

			Random rng = new Random();

			HMPencil pen = new HMPencil();

			for(int i=0; i<0xff; ++i)
			{
				pen.Set(PencilMode.Raise, rng.Next(Width), rng.Next(Height), rng.Next(Width/2), rng.Next(-10,15), rng.Next(10));
				Apply(pen, false);
			}
			pen.Set(PencilMode.Smooth, Width/2, Height/2, Width/2, 1, 0);
			Apply(pen, false);
			
			pen.Set(PencilMode.Noise, Width/2, Height/2, Width/2, 5, 0);
			Apply(pen, false);

			UpdateImage(CurImage, m_Buffer);
		}
		
		/// <summary>
		/// Sums eight octaves with coordinate divisors 1, 17 … 113 and weights 1/32, 1/28 … 1/4, so
		/// the broadest features weigh most. The random row offset cy varies the map between calls.
		/// </summary>
		private void PerlinGenerate(int p_MinHeight, int p_MaxHeight)
		{
			Random rng = new Random();
			int cy = rng.Next(500);
			int pos = 0;
			for(int y=0; y<Height; ++y)
			{
				for(int x=0; x<Width; ++x)
				{
					double v = 0;
					int power = 32;
					for(int i=1; i<128; i+=16)
					{
						v += this.SmoothNoise2D((double)x/i, (double)y/i+cy)/power;
						power-=4;
					}
					// The weights total about 0.68, so v spans roughly -0.68..0.68 and becomes
					// about -46..301 here before the clamp. The limits must lie in 0..255, because
					// iv indexes the 256-entry palette.
					v+=0.5;
					v*=255;
					if(v < p_MinHeight)
					{
						v = p_MinHeight;
					}
					else if(v > p_MaxHeight)
					{
						v = p_MaxHeight;
					}
					int iv = (int)v;
					m_HMBuffer[pos] = iv | (iv << 8) | (iv << 16);
					m_Buffer[pos] = m_Palette[iv];
					++pos;
				}
			}
			
			UpdateImage(CurImage, m_Buffer);
		}

		/// <summary>
		/// Half-cosine ease from a at x = 0 to b at x = 1; x = 0.5 gives the midpoint.
		/// </summary>
		private double Cosine_Interpolate(double a, double b, double x)
		{
			double ft = x * Math.PI;
			double f = (1 - Math.Cos(ft)) * 0.5;
			return a*(1-f) + b*f;
		}
		
		/// <summary>
		/// Blends the lattice values at the four surrounding integer corners, first along x on both
		/// rows and then along y. The cast truncates, which equals the floor only for non-negative
		/// input, as used here. Integer input returns Noise2D itself.
		/// </summary>
		public double SmoothNoise2D(double p_x, double p_y)
		{
			int si = (int)p_x;
			int sj = (int)p_y;
			
			double v1 = Noise2D(si, sj);
			double v2 = Noise2D(si+1, sj);
			double v3 = Noise2D(si, sj+1);
			double v4 = Noise2D(si+1, sj+1);
			
			v2 = Cosine_Interpolate(v1, v2, p_x-si);
			v3 = Cosine_Interpolate(v3, v4, p_x-si);
			v1 = Cosine_Interpolate(v2, v3, p_y-sj);

			return v1;
		}
		
		/// <summary>
		/// Repeatable hash of the point: masking leaves 0..2^31-1, and dividing by 2^30 gives 0 to
		/// just under 2, so the result lies in (-1, 1]. The products overflow and rely on unchecked
		/// int wrapping.
		/// </summary>
		public double Noise2D(int x, int y)
		{
			int n = x + y * 57;
			n = (n<<13)^n;
			return 1-((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0;
		}
		
		public void SetWaterLevel(int p_Level)
		{
			m_WaterLevel = p_Level;
			RebuildPalette();

			// A Lower pen of strength 0 leaves heights unchanged but rewrites every reached colour
			// from the new palette and refreshes the image. A radius of the longer side from the
			// centre reaches every pixel.
			HMPencil pen = new HMPencil();
			pen.Attenuation = pen.Strength = 0;
			pen.Mode = PencilMode.Lower;
			pen.Size = Math.Max(Width, Height);
			pen.X = Width >> 1;
			pen.Y = Height >> 1;
			Apply(pen, true);
		}

		/// <summary>
		/// Heights below the water level blend deep to surface water by i / level, and the rest use
		/// fixed 64-wide land bands. With level 10, index 5 is mid water and index 10 starts the
		/// first band at 10/64. A level of 0 or below gives no water, and above 64 land starts
		/// partway into a later band.
		/// </summary>
		public void RebuildPalette()
		{
			for(int i=0; i<m_Palette.Length; ++i)
			{
				if(i<m_WaterLevel)
				{
					m_Palette[i] = this.CalcColor(this.DeepWater, this.SurfaceWater, (float)i / this.m_WaterLevel);
				}
				else if(i<64)
				{
					m_Palette[i] = this.CalcColor(this.VeryLowAlt, this.LowAlt, i /64f);
				}
				else if(i<128)
				{
					m_Palette[i] = this.CalcColor(this.LowAlt, this.MedAlt, (i-64) / 64f);
				}
				else if(i<192)
				{
					m_Palette[i] = this.CalcColor(this.MedAlt, this.HighAlt, (i-128) / 64f);
				}
				else
				{
					m_Palette[i] = this.CalcColor(this.HighAlt, this.VeryHighAlt, (i-192) / 64f);
				}
			}
		}

		/// <summary>
		/// Linear blend per channel, alpha included: 0 gives p_Min and 1 gives p_Max. ToArgb's
		/// 0xAARRGGBB order matches a 32-bit pixel in memory on little-endian machines, so the
		/// value goes straight into the bitmap.
		/// </summary>
		private int CalcColor(Color p_Min, Color p_Max, float p_Val)
		{
			float alpha = p_Min.A;
			float red = p_Min.R;
			float green = p_Min.G;
			float blue = p_Min.B;

			alpha *= (1-p_Val);
			red *= 1-p_Val;
			green *= 1-p_Val;
			blue *= 1-p_Val;

			alpha += p_Val * p_Max.A;
			red += p_Val * p_Max.R;
			green += p_Val * p_Max.G;
			blue += p_Val * p_Max.B;

			return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue).ToArgb();
		}

		public void Apply(HMPencil p_Pen)
		{
			this.Apply(p_Pen, true);
		}

		/// <summary>
		/// Changes only pixels within distance Size of the pen, a disc inside the scanned square,
		/// so a Size of 0 or below changes nothing. Off-map pixels wrap when looping is on and are
		/// skipped otherwise. Passing false batches several strokes before a single refresh.
		/// </summary>
		public void Apply(HMPencil p_Pen, bool p_UpdateImage)
		{
			double strength_f=0;
			Point loc = Point.Empty;
			for(int j=-p_Pen.Size; j<p_Pen.Size; ++j)
			{
				loc.Y = j + p_Pen.Y;
				if(TextureLoop)
				{
					loc.Y %= Height;
					if(loc.Y < 0)
					{
						loc.Y += Height;
					}
				}
				if(loc.Y >= 0 && loc.Y < Height)
				{
					for(int i=-p_Pen.Size; i<p_Pen.Size; ++i)
					{
						loc.X = i + p_Pen.X;
						if(TextureLoop)
						{
							loc.X %= Width;
							if(loc.X < 0)
							{
								loc.X += Width;
							}
						}
						if(loc.X < Width && loc.X >= 0)
						{
							int pos = Width * loc.Y + loc.X;
							
							strength_f = Math.Sqrt(i * i + j * j);
							if(strength_f > p_Pen.Size)
							{
								strength_f = 0;
							}
							else
							{
								// Falloff is 1 minus the distance fraction times Attenuation / 10.
								// With Size 10, Attenuation 5 and distance 4 this is 1 - 0.4·5/10
								// = 0.8, so Strength 20 yields a delta of 16.
								strength_f /= p_Pen.Size;
								strength_f *= p_Pen.Attenuation;
								strength_f /= 10.0;
								strength_f = (1 - strength_f);
								
								int delta = (int)(strength_f * p_Pen.Strength);
								int prev = m_HMBuffer[pos] & 0xff;

								switch(p_Pen.Mode)
								{
									case PencilMode.Raise:
									{
										prev += delta;
										break;
									}
									case PencilMode.Lower:
									{
										prev -= delta;
										break;
									}
									case PencilMode.Noise:
									{
										// delta must be non-negative, since Random.Next throws when
										// the lower bound exceeds the upper one. The upper bound
										// is exclusive, so strength 5 adds -5..4.
										prev += this.m_Rand.Next(-delta, delta);
										break;
									}
									case PencilMode.Smooth:
									{
										// Averages the eight neighbours (sum >> 3) and blends
										// toward that average by the falloff: neighbours of 100,
										// prev 200 and a factor of 0.5 give 150. Neighbours are
										// read from the buffer this pass is rewriting, so those
										// above and to the left already hold smoothed values.
										// Off-map neighbours count as 0 when not looping.
										int sum = GetHeight(loc.X-1, loc.Y-1) + GetHeight(loc.X, loc.Y-1) + GetHeight(loc.X+1, loc.Y-1);
										sum += GetHeight(loc.X-1, loc.Y) + GetHeight(loc.X+1, loc.Y);
										sum += GetHeight(loc.X-1, loc.Y+1) + GetHeight(loc.X, loc.Y+1) + GetHeight(loc.X+1, loc.Y+1);
										sum >>= 3;
										prev = (int)((1-strength_f) * prev + strength_f * sum);
										break;
									}
								}
								prev = Math.Max(Math.Min(prev, 255), 0);
								m_HMBuffer[pos] = prev | (prev << 8) | (prev << 16);
								m_Buffer[pos] = m_Palette[prev];
							}
						}
					}
				}
			}

			if(p_UpdateImage)
			{
				UpdateImage(this.CurImage, m_Buffer);
			}
		}

		int GetHeight(int p_X, int p_Y)
		{
			int val = -1;
			if(TextureLoop)
			{
				p_X %= Width;
				if(p_X < 0)
				{
					p_X += Width;
				}
				p_Y %= Height;
				if(p_Y < 0)
				{
					p_Y += Height;
				}
			}
			if(p_X >= 0 && p_X < Width && p_Y >= 0 && p_Y < Height)
			{
				val = Width * p_Y + p_X;
			}

			if(val >= 0)
			{
				return m_HMBuffer[val] & 0xff;
			}

			return 0;
		}

		/// <summary>
		/// Copies Width·Height ints without stride handling, which fits because 32-bit rows carry
		/// no padding. p_Dest must be at least Width by Height.
		/// </summary>
		void UpdateImage(Bitmap p_Dest, int[] p_Src)
		{
			BitmapData bmpData = p_Dest.LockBits(new Rectangle(0,0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
			Marshal.Copy(p_Src, 0, bmpData.Scan0, Width * Height);
			p_Dest.UnlockBits(bmpData);
		}

		internal void LoadFromFile(string p_Path)
		{
			Bitmap bmp = new Bitmap(p_Path);
			// Keeps the looping flag but sets the water level to 0, so the loaded map's palette
			// has no water band.
			Init(bmp.Width, bmp.Height, TextureLoop, 0, GenerationMethod.None, 0, 255);
			// Drawn into the 32 bits image that Init made: on Mono a clone keeps the source's format.
			using(Graphics gfx = Graphics.FromImage(CurImage))
			{
				gfx.DrawImage(bmp, new Rectangle(0,0, Width, Height));
			}
			// The picture's file is released once its pixels are drawn.
			bmp.Dispose();

			BitmapData bmpData = CurImage.LockBits(new Rectangle(0,0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
			Marshal.Copy(bmpData.Scan0, m_Buffer, 0, Width * Height);
			CurImage.UnlockBits(bmpData);

			int pos = 0;
			for(int j=0; j<Height; ++j)
			{
				for(int i=0; i<Width; ++i)
				{
					pos = Width * j + i;
					int r = m_Buffer[pos] & 0xff;
					int g = (m_Buffer[pos] & 0xff00) >> 8;
					int b = (m_Buffer[pos] & 0xff0000) >> 16;
					// A height is the mean of the three colour bytes, so a gray picture keeps its
					// values.
					int val = (r+g+b)/3;
					m_HMBuffer[pos] = val | (val << 8) | (val << 16);
					m_Buffer[pos] = m_Palette[val];
				}
			}
			UpdateImage(CurImage, m_Buffer);
		}

		/// <summary>
		/// CurImage holds the gray heights during the save, so the file stores heights, and the
		/// last line restores the coloured preview. For .xnb, the build output is copied only after
		/// an OK dialog and only if it exists; otherwise nothing is written.
		/// </summary>
		internal void SaveToFile(string p_Path)
		{
			FileInfo fi = new FileInfo(p_Path);

			this.UpdateImage(this.CurImage, this.m_HMBuffer);

			if(fi.Extension.ToLower() == ".xnb")
			{
				BuildDlg bdlg = new BuildDlg();
				bdlg.Action = BuildDlgAction.Build;
				if(bdlg.ShowDialog() == DialogResult.OK)
				{
					FileInfo srcFile = new FileInfo(System.Windows.Forms.Application.StartupPath +"/tmp/hmedit/content/hm.png.xnb");
					if(srcFile.Exists)
					{
						srcFile.CopyTo(fi.FullName, true);
					}
				}
			}
			else
			{
				CurImage.Save(p_Path);
			}

			this.UpdateImage(this.CurImage, this.m_Buffer);
		}
		
		/// <summary>
		/// Each inner pixel gets hor = 128 + right - left and ver = 128 + below - above, both
		/// clamped to 0..255; left 100 and right 140 give hor 168. The border stays 0, with no
		/// wrapping. By default red is hor, green is ver and blue is 255; p_RGB puts ver in blue
		/// and 255 in green. Save errors are logged and return false.
		/// </summary>
		public bool ExportNormalMap(string p_Path, bool p_RGB)
		{
			bool ret = false;
			int[] buf = new int[this.m_HMBuffer.Length];
			int offset=0, hor=0, ver=0, outputVal=0;

			for(int i=1; i<this.Height-1; ++i)
			{
				for(int j=1; j<this.Width-1; ++j)
				{
					offset = Width * i + j;
					hor = 128 + (this.m_HMBuffer[offset+1] & 0xff) - (this.m_HMBuffer[offset-1] & 0xff);
					ver = 128 + (this.m_HMBuffer[offset+this.Width] & 0xff) - (this.m_HMBuffer[offset-this.Width] & 0xff);
					if(hor < 0)
					{
						hor = 0;
					}
					else if(hor > 255)
					{
						hor = 255;
					}
					if(ver < 0)
					{
						ver = 0;
					}
					else if(ver > 255)
					{
						ver = 255;
					}
					outputVal = 0;
					if(!p_RGB)
					{
						outputVal = 255 | (hor << 16) | (ver << 8);
					}
					else
					{
						outputVal = (hor << 16) | 0xff00 | ver;
					}
					buf[offset] = outputVal;
				}
			}
			
			try
			{
				using(Bitmap b = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppRgb))
				{
					this.UpdateImage(b, buf);
					b.Save(p_Path);
				}
				ret = true;
			}
			catch(Exception e)
			{
				TWLogs.TraceError(e);
			}

			return ret;
		}

		/// <summary>
		/// Scrolls with wrap-around whatever TextureLoop says: column j takes column j - p_X, so
		/// with Width 128 and p_X 5, column 2 takes column 125. p_Height shifts every height,
		/// clamped to 0..255. m_HMBuffer is replaced by a new array, while m_Buffer is rewritten in
		/// place.
		/// </summary>
		internal void Offset(int p_X, int p_Y, int p_Height)
		{
			int[] tmp = new int[this.m_HMBuffer.Length];
			int sx=0,sy=0,h=0;
			for(int i=0; i<this.Height; ++i)
			{
				for(int j=0; j<this.Width; ++j)
				{
					sy = (i - p_Y) % this.Height;
					sx = (j - p_X) % this.Width;
					if(sx < 0)
					{
						sx = this.Width + sx;
					}
					if(sy < 0)
					{
						sy = this.Height + sy;
					}
					tmp[h] = this.m_HMBuffer[this.Width * sy + sx];
					int height = tmp[h] & 0xff;
					if(p_Height != 0)
					{
						height += p_Height;
						if(height > 0xff)
						{
							height = 0xff;
						}
						else if(height < 0)
						{
							height = 0;
						}
						tmp[h] = height | (height << 8) | (height << 16);
					}
					m_Buffer[h] = m_Palette[height];
					++h;
				}
			}
			m_HMBuffer = tmp;
			this.UpdateImage(this.CurImage, m_Buffer);
		}
	}
}
