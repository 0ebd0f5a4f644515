/*
 * Stores a width × height grid of floats kept between 0 and 1, copied from and back to the alpha
 * channel of a row-major Color array. The indexer returns 0 for reads outside the grid and ignores
 * writes there, so brushes can reach past the edges safely.
 */
using UnityEngine;

public class ImageTerrainData {
	

	protected int m_Width;

	public int GetWidth() {return m_Width;}


	protected int m_Height;

	public int GetHeight() {return m_Height;}

	protected float[,] m_Data;

	public float this[int ix, int iy]
	{
		get
		{
			if ((ix >=0) && (ix < m_Width) && (iy >=0) && (iy < m_Height))
			{
				return m_Data[ix,iy];
			}
			return 0;			
		}
		set
		{
			if ((ix >=0) && (ix < m_Width) && (iy >=0) && (iy < m_Height))
			{
				m_Data[ix,iy] = RangeFix(value);
			}
		}
	}


	public ImageTerrainData()
	{

	}

	/// <summary>
	/// Example: -0.2 becomes 0, 1.3 becomes 1, and 0.4 stays 0.4.
	/// </summary>
	public float RangeFix(float val)
	{
		if (val <= 0.0f)
			return 0.0f;
		if (val >= 1.0f)
			return 1.0f;
		return val;
	}

	public void InitFromPixels(int width, int height, Color[] pixels)
	{
		m_Width = width;
		m_Height = height;
		m_Data = new float[width,height];

		for (int ix = 0; ix < m_Width; ix++)
		{
			for (int iy = 0; iy < m_Height; iy++)
			{
				// Uses row-major indexing. Example: with a width of 4, texel (1, 2) reads pixel 1
				// + 4*2 = 9.
				m_Data[ix,iy] = RangeFix((pixels[ix + m_Width * iy].a));
			}
		}		

	}

	public void WriteToPixels(Color[] pixels)
	{
		for (int ix = 0; ix < m_Width; ix++)
		{
			for (int iy = 0; iy < m_Height; iy++)
			{
				pixels[ix + m_Width * iy].a = m_Data[ix,iy] ;
			}
		}		
	}


}
