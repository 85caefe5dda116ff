/*
 * A texture layer with diffuse and specular paths, offsets and a stacking order.
 */
using System;

[Serializable]
public class TextureItem : BaseItem
{
	public TextureItem ()
	{
	}
	
	public bool saveOriginalSize;
	public String diftexture;
	public String specular;
	
	public Int32 dx;
	public Int32 dy;
	
	public Int32 zOrder;
}
