/*
 * Decodes raster characters into a caller-owned atlas buffer of 4 bytes per pixel and atlasWidth
 * pixels per row. Constructors only record where the image bytes lie in the reader's byte array,
 * plus the image size, and keep the reader; LoadBitmap later seeks there, inflates or JPEG-decodes
 * the data and restores the reader's position. The JPEG tag parses its header up front and is
 * valid only if its ranges fit the file; the lossless tag checks ranges at load time. Both test
 * that the target region fits, then draw rows bottom-up, or each source row as an upward column
 * when rotated.
 */
using System;
using BitMiracle.LibJpeg.Classic;
using System.IO;

namespace GARVILIO.Swf
{
	/// <summary>
	/// A flash character that is a raster image with a scanline contained in its BitmapData.
	/// </summary>
	public class BitmapTag : ISwfTag
	{
		#region Fields (4) 

		/// <summary>
		/// ID for this character
		/// </summary>
		public ushort CharacterId;
		/// <summary>
		/// The height of the bitmap.
		/// </summary>
		public int Height;
		/// <summary>
		/// The width of the Bitmap
		/// </summary>
		public int Width;

		/// <summary>
		/// The tagType.
		/// </summary>
		protected TagType tagType = TagType.DefineBits;

		#endregion Fields 

		#region Constructors (1) 

		public BitmapTag(){}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Gets TagType associated with this byte code
		/// </summary>
		public TagType TagType {
			get {return tagType;}
		}

		#endregion Properties 

		#region Methods (3) 

		// Public Methods (3) 

		/// <summary>
		/// Decodes the underlying image bytes into the specified buffer.
		/// </summary>
		/// <param name="dstBuffer">Buffer of pixel bytes to draw into</param>
		/// <param name="x">X coordinate to draw target image at</param>
		/// <param name="y">Y coordinate to draw target image at</param>
		/// <param name="atlasWidth">Width of the atlas image</param>
		/// <param name="isRotated">Whether the image is drawn rotated in the atlas</param>
		public virtual void LoadBitmap(byte[] dstBuffer, int x, int y, int atlasWidth, bool isRotated){}
		
		/// <summary>
		/// Reports if this image is in a valid state for processing.
		/// </summary>
		/// <returns>Whether this object is in a valid state</returns>
		public virtual bool IsValid()
		{
			// The base tag holds no image data, so it reports invalid and its LoadBitmap writes
			// nothing; the two subclasses override both.
			return false;
		}

		/// <summary>
		/// Gets the header information for this image.
		/// </summary>
		/// <returns>Header information for this image.</returns>
		public string Dump()
		{
			// Dump is not virtual and neither subclass hides it, so every bitmap tag reports an
			// empty string.
			return string.Empty;
		}

		#endregion Methods 
	}

	/// <summary>
	/// A Flash character defined by JPEG image with a separate alpha channel.
	/// </summary>
	public class DefineBitsJPEGTag : BitmapTag
	{
		#region Fields (6) 

		/// <summary>
		/// Offsets are absolute positions in reader.Bytes; the alpha pair stays 0 except for
		/// DefineBitsJPEG3, and LoadBitmap treats a zero alphaLength as no alpha channel.
		/// </summary>
		private int alphaLength;
		private int alphaOffset;
		private bool isValid = false;
		/// <summary>
		/// Kept so LoadBitmap can read the image bytes after parsing has moved on; the offsets here
		/// index its byte array.
		/// </summary>
		private SwfReader reader;
		private int rgbLength;
		private int rgbOffset;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Contructor for this tag.
		/// </summary>
		/// <param name="r">SwfReader for the source file.</param>
		/// <param name="curTagLen">Length of the entire tag</param>
		public DefineBitsJPEGTag(SwfReader r, uint curTagLen, TagType tagType)
		{
			int startPos = (int)r.Position;
			this.reader = r;
			this.tagType = tagType;
			this.CharacterId = r.GetUI16();

			// The tag length counts from before the id. DefineBitsJPEG3 stores a 32-bit JPEG
			// length, the JPEG bytes, then alpha up to the tag end: startPos 100, curTagLen 1000
			// and rgbLength 600 give rgbOffset 106, alphaOffset 706 and alphaLength 394.
			if(tagType == TagType.DefineBitsJPEG3)
			{
				this.rgbLength		= (int)r.GetUI32();
				this.rgbOffset		= (int)r.Position;
				this.alphaOffset	= this.rgbOffset + this.rgbLength;
				this.alphaLength	= startPos + (int)curTagLen - this.alphaOffset;
			}
			else
			{
				// Otherwise the JPEG runs from after the id to the tag end: startPos 100 and
				// curTagLen 1000 give rgbOffset 102 and rgbLength 998.
				this.rgbOffset	= (int)r.Position;
				this.rgbLength	= startPos + (int)curTagLen - this.rgbOffset;
			}

			// Sums are taken in long so large lengths cannot wrap past the test, and a negative
			// alphaLength, which arises when the stored JPEG length runs past the tag end, fails
			// it.
			int available = r.Bytes.Length;
			bool inRange = this.rgbOffset >= 0 && this.rgbLength >= 0
				&& (long)this.rgbOffset + this.rgbLength <= available
				&& this.alphaLength >= 0 && this.alphaOffset >= 0
				&& (long)this.alphaOffset + this.alphaLength <= available;

			// The header is read only after the range test passes; if either fails, Width and
			// Height stay 0.
			this.isValid	= inRange && this.ReadHeader(r.Bytes, this.rgbOffset, this.rgbLength, ref this.Width, ref this.Height);
		}

		/// <summary>
		/// Reports whether an image of the given size placed at x, y lies within the buffer.
		/// </summary>
		private static bool RegionFits(byte[] buffer, int x, int y, int atlasWidth, int width, int height, bool isRotated)
		{
			// Negative inputs are rejected first, so no offset written by LoadBitmap can fall
			// before the buffer start.
			if (buffer == null || x < 0 || y < 0 || width < 0 || height < 0 || atlasWidth < 0)
				return false;
			// Unrotated drawing fills rows y + 1 to y + height over width columns; rotated drawing
			// fills rows y to y + width - 1 over height columns. Example, rotated: x 2, y 3, width
			// 4, height 5, atlasWidth 10 uses columns up to 7 with last row 6, needing (6 * 10 +
			// 7) * 4 = 268 bytes.
			int cols = isRotated ? height : width;
			long lastRow = isRotated ? (long)y + width - 1 : (long)y + height;
			if ((long)x + cols > atlasWidth)
				return false;
			return (lastRow * atlasWidth + x + cols) * 4 <= buffer.Length;
		}

		#endregion Constructors 

		#region Methods (3) 

		/// <summary>
		/// Reports whether this tag is in a valid state
		/// </summary>
		/// <returns>True if this tag's content is valid</returns>
		public override bool IsValid()
		{
			return this.isValid;
		}

		/// <summary>
		/// Gets header information without decompressing.
		/// </summary>
		/// <param name="compressedData">The byte array containing the jpeg header.</param>
		/// <param name="offset">The offset in to the array where the header data begins.</param>
		/// <param name="length">The length of the header data.</param>
		/// <param name="width">Receives the width of the jpeg image.</param>
		/// <param name="height">Receives the height of the jpeg image.</param>
		/// <returns>True if the header was read successfully.</returns>
		public bool ReadHeader(byte[] compressedData, int offset, int length, ref int width, ref int height)
		{
			// Parses only the header, without decompressing; width and height are written only
			// when jpeg_read_header returns JPEG_HEADER_OK and otherwise keep the caller's values.
			bool success = false;

			using (MemoryStream dataStream = new MemoryStream(compressedData, offset, length))
			{
				jpeg_decompress_struct cinfo = new jpeg_decompress_struct(new jpeg_error_mgr());
				cinfo.jpeg_stdio_src(dataStream);

				// process header
				if (ReadResult.JPEG_HEADER_OK == cinfo.jpeg_read_header(true))
				{
					width	= cinfo.Image_width;
					height	= cinfo.Image_height;
					success = true;
				}
			}

			return success;
		}

		/// <summary>
		/// Reads the jpeg data and loads pixels in to a byte array.
		/// </summary>
		/// <param name="dstBuffer">Buffer to hold pixels</param>
		/// <param name="x">X offset to beginning of pixel data in buffer.</param>
		/// <param name="y">Y offset to beginning of pixel data in buffer.</param>
		/// <param name="atlasWidth">Width of pixel buffer</param>
		/// <param name="isRotated">Whether the image is drawn rotated in the buffer</param>
		public override void LoadBitmap(byte[] dstBuffer, int x, int y, int atlasWidth, bool isRotated)
		{
			// Nothing is drawn unless the header parsed and the region sized by the header's Width
			// and Height lies inside dstBuffer.
			if (!this.isValid || !RegionFits(dstBuffer, x, y, atlasWidth, this.Width, this.Height, isRotated))
				return;

			// get alpha channel data if available...
			byte[] alphaData;
			int alphaInc;

			// cache position
			if(this.alphaLength > 0)
			{
				// Decompress reads at the reader's current position, so Position is moved to the
				// alpha block and put back afterwards, leaving the reader's parse state unchanged.
				int position = (int)this.reader.Position;

				this.reader.Position = (uint)this.alphaOffset;
				alphaData = this.reader.Decompress((uint)this.alphaLength, (uint)(this.Width * this.Height));
				this.reader.Position = (uint)position;
				// Drawing takes one alpha byte per pixel, so a short result returns before any
				// pixel is written.
				if (alphaData == null || alphaData.Length < (long)this.Width * this.Height)
					return;
				alphaInc = 1;
			}
			else
			{
				// One opaque byte serves every pixel, since alphaInc 0 keeps alphaIndex at 0.
				alphaData	= new byte[1];
				alphaData[0]= 0xFF;
				alphaInc	= 0;
			}

			int stride = atlasWidth * 4;

			using (MemoryStream dataStream = new MemoryStream(this.reader.Bytes, this.rgbOffset, this.rgbLength))
			{
				jpeg_decompress_struct cinfo = new jpeg_decompress_struct(new jpeg_error_mgr());
				cinfo.jpeg_stdio_src(dataStream);

				// process header
				cinfo.jpeg_read_header(true);

				if (this.isValid)
				{
					// Scale 1/1 keeps the output size equal to the header's Width and Height that
					// RegionFits checked, and RGB output without color quantization gives 3 bytes
					// per pixel in each scanline.
					cinfo.Scale_num					= 1;
					cinfo.Scale_denom				= 1;
					cinfo.Buffered_image			= false;
					cinfo.Raw_data_out				= false;
					cinfo.Dct_method				= J_DCT_METHOD.JDCT_ISLOW;
					cinfo.Dither_mode				= J_DITHER_MODE.JDITHER_FS;
					cinfo.Do_fancy_upsampling		= true;
					cinfo.Do_block_smoothing		= true;
					cinfo.Quantize_colors			= false;
					cinfo.Two_pass_quantize			= true;
					cinfo.Desired_number_of_colors	= 256;
					cinfo.Enable_1pass_quant		= false;
					cinfo.Enable_external_quant		= false;
					cinfo.Enable_2pass_quant		= false;
					cinfo.Err.Trace_level			= 0;
					cinfo.Out_color_space			= J_COLOR_SPACE.JCS_RGB;
					cinfo.jpeg_calc_output_dimensions();

					if(cinfo.jpeg_start_decompress())
					{
						byte[][] buffer		= new byte[1][];
						byte[] scanline	= new byte[cinfo.Output_width * 3];
						buffer[0] = scanline;
						// alphaIndex carries on across rows, so alpha byte r * Width + c belongs
						// to source row r, column c.
						int alphaIndex = 0;

						if(isRotated)
						{
							// Source row r becomes atlas column x + r, drawn upward from row y +
							// Width - 1: with y 3 and Width 4, source column 0 lands in row 6 and
							// column 3 in row 3.
							for(int row = 0; row < cinfo.Output_height; ++row)
							{
								cinfo.jpeg_read_scanlines(buffer, 1);

								// Update target so we draw columns from bottom to top of column.  Go left 1 wide by 1 tall
								int targetOffset = (((((y + this.Width - 1) * atlasWidth) + (x + row)) * 4));
								int inputOffset  = 0;
								for(int col = 0; col != this.Width; ++col)
								{
									// this might look like it's a bug, but we need to store in the order
									// that we're going to read out (atlas/packed image BGRA order)
									dstBuffer[targetOffset]     = scanline[inputOffset++];	// R
									dstBuffer[targetOffset + 1] = scanline[inputOffset++];	// G
									dstBuffer[targetOffset + 2] = scanline[inputOffset++];	// B
									dstBuffer[targetOffset + 3] = alphaData[alphaIndex];	// A
									alphaIndex += alphaInc;
									targetOffset -= stride;
								} // foreach column
							} // foreach scan line
						}
						else // normal, process bitmap rows top to bottom, draw rows left to right
						{
							// Rows are placed bottom-up: source row 0 goes to atlas row y +
							// Output_height and the last to y + 1, so y 3 and height 4 fill rows
							// 7, 6, 5 and 4.
							int heightOffset = (y + cinfo.Output_height);
							for(int rowIndex = 0; rowIndex < cinfo.Output_height; ++rowIndex)
							{
								cinfo.jpeg_read_scanlines(buffer, 1);
								int targetOffset = (((heightOffset - rowIndex) * stride) + (x * 4));
								int inputOffset  = 0;
								for(int colIndex = 0; colIndex != this.Width; ++colIndex)
								{
									// this might look like it's a bug, but we need to store in the order
									// that we're going to read out (atlas/packed image BGRA order)
									dstBuffer[targetOffset]     = scanline[inputOffset++];	// R
									dstBuffer[targetOffset + 1] = scanline[inputOffset++];	// G
									dstBuffer[targetOffset + 2] = scanline[inputOffset++];	// B
									dstBuffer[targetOffset + 3] = alphaData[alphaIndex];	// A
									alphaIndex += alphaInc;
									targetOffset += 4;
								} // foreach column
							}// foreach scanline
						} // else (not rotated)

						cinfo.jpeg_finish_decompress();
					} // if tables are valid to decompress
					else UnityEngine.Debug.Log("Decompress error");
				} // if this object is valid
			} // using
		}

		#endregion Methods 
	}

	/// <summary>
	/// A flash character with the content in the BitmapData as a raster image with a lossless zipped scanline.
	/// </summary>
	public class DefineBitsLosslessTag : BitmapTag
	{
		#region Fields (6) 

		private int bitmapColorTableSize;
		private BitmapFormat BitmapFormat;
		private uint compressedSize;
		private SwfReader reader;
		private uint unzippedSize;
		/// <summary>
		/// Absolute start of the zlib data; it stays 0 for formats other than the two handled, and
		/// LoadBitmap then draws nothing.
		/// </summary>
		private uint mapDataOffset;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Constructor for this object.
		/// </summary>
		/// <param name="r">SwfReader for the source file.</param>
		/// <param name="curTagLen">Length of the entire tag</param>
		public DefineBitsLosslessTag(SwfReader r, uint curTagLen)
		{
			this.reader	= r;
			base.tagType	= TagType.DefineBitsLossless;
			this.CharacterId	= r.GetUI16();
			this.BitmapFormat	= (BitmapFormat)r.GetByte();
			this.Width		= r.GetUI16();
			this.Height		= r.GetUI16();
			// Before the zlib data come the id (2 bytes), format (1), width (2) and height (2),
			// plus a table-size byte for the colormapped form, hence 8 or 7 subtracted from
			// curTagLen.
			if (this.BitmapFormat == BitmapFormat.Colormapped8Bit)
			{
				// The stored byte is one less than the entry count, so 0 means 1 entry and 255
				// means 256.
				this.bitmapColorTableSize	= r.GetByte() + 1;
				// Width is padded for the expected inflated size, for example 10 becomes 12.
				int inflatedWidth			= this.Width + (4 - this.Width % 4) % 4;
				this.compressedSize			= curTagLen - 8;
				this.unzippedSize			= (uint)this.bitmapColorTableSize * 4 + (uint)inflatedWidth * (uint)this.Height;
				this.mapDataOffset			= r.Position;
			}
			else if (this.BitmapFormat == BitmapFormat.RGB24Bit)
			{
				this.bitmapColorTableSize	= 0;
				this.compressedSize			= curTagLen - 7;
				this.unzippedSize			= (uint)this.Width * (uint)this.Height * 4;
				this.mapDataOffset			= r.Position;
			}
		}

		#endregion Constructors 

		#region Methods (2) 

		// Public Methods (2) 

		/// <summary>
		/// Indicates whether this tag is in a valid state
		/// </summary>
		/// <returns>True if this tag's content is valid</returns>
		public override bool IsValid()
		{
			return true;
		}

		/// <summary>
		/// Reports whether an image of the given size placed at x, y lies within the buffer.
		/// </summary>
		private static bool RegionFits(byte[] buffer, int x, int y, int atlasWidth, int width, int height, bool isRotated)
		{
			// Same fit test as the JPEG tag: unrotated, x 0, y 0, width 8, height 2, atlasWidth 16
			// writes rows 1 and 2 and needs (2 * 16 + 8) * 4 = 160 bytes.
			if (buffer == null || x < 0 || y < 0 || width < 0 || height < 0 || atlasWidth < 0)
				return false;
			int cols = isRotated ? height : width;
			long lastRow = isRotated ? (long)y + width - 1 : (long)y + height;
			if ((long)x + cols > atlasWidth)
				return false;
			return (lastRow * atlasWidth + x + cols) * 4 <= buffer.Length;
		}

		/// <summary>
		/// Loads the raw bitmap data into dstBuffer, a byte[], for a bitmap of the given size
		/// and a width of one scanline. Dimensions should both be even by four.
		/// </summary>
		/// <param name="dstBuffer">Byte[] storing the raw bitmap data.</param>
		/// <param name="x">X coordinate to start at</param>
		/// <param name="y">Y coordinate to start at</param>
		/// <param name="atlasWidth">Width of one scanline of the buffer to read into.</param>
		/// <param name="isRotated">Whether the image is drawn rotated in the buffer.</param>
		public override void LoadBitmap(byte[] dstBuffer, int x, int y, int atlasWidth, bool isRotated)
		{
			byte[] decoded;
			// Normal bitmap
			if (this.mapDataOffset != 0)
			{
				// Both the atlas region and the compressed byte range must fit before anything is
				// inflated; the ulong sum of two uints cannot wrap.
				if (!RegionFits(dstBuffer, x, y, atlasWidth, this.Width, this.Height, isRotated)
					|| (ulong)this.mapDataOffset + this.compressedSize > (ulong)this.reader.Bytes.Length)
					return;

				uint position = this.reader.Position;

				this.reader.Position	= this.mapDataOffset;
				decoded			= this.reader.Decompress(this.compressedSize, this.unzippedSize);
				this.reader.Position	= position;
			}
			else return;

			// The least data the loops read: the palette plus one index per pixel and the padding
			// that ends each row but the last, or 4 bytes per pixel. Example: 3 entries at 10 by 20
			// need 12 + 12 * 20 - 2 = 250 bytes.
			int rowPadding = (4 - this.Width % 4) % 4;
			long required = (this.BitmapFormat == BitmapFormat.Colormapped8Bit)
				? 4L * this.bitmapColorTableSize + (long)(this.Width + rowPadding) * this.Height - rowPadding
				: 4L * this.Width * this.Height;
			if (decoded == null || decoded.Length < required)
				return;

			// Convert it to a a Bgra32 color table...
			int stride = atlasWidth * 4;
			if (this.BitmapFormat == BitmapFormat.Colormapped8Bit)
			{
				// Indices follow the palette: 3 entries put the first index at byte 12, and index
				// 2 copies bytes 8 to 11 as one atlas pixel.
				int decodedPosition = 4 * this.bitmapColorTableSize;
				if(isRotated)
				{
					for (int row = 0; row != this.Height; ++row)
					{
						// Up a column bottom to top;
						int targetPosition = (((((y + this.Width  - 1)*atlasWidth) + (x + row))*4));
						for (int col = 0; col != Width; ++col)
						{
							// An index at or beyond the palette size writes nothing, so that atlas
							// pixel keeps its previous bytes.
							byte colorIndex = decoded[decodedPosition++];
							// this might look like it's a bug, but we need to store in the order
							// that we're going to read out (atlas/packed image BGRA order)
							if (colorIndex < this.bitmapColorTableSize)
								System.Buffer.BlockCopy(decoded, 4 * colorIndex, dstBuffer,
									targetPosition, 4);
							targetPosition -= stride;
						}
						decodedPosition += rowPadding;
					}
				} else { // !isRotatd
					// Rows go bottom-up as in the JPEG path: row 0 to atlas row y + Height, the
					// last to y + 1.
					int heightOffset = (y + this.Height);
					for (int rowIndex = 0; rowIndex < this.Height; ++rowIndex)
					{
						int targetPosition = ((heightOffset - rowIndex) * stride) + (x * 4);
						for (int colIndex = 0; colIndex < this.Width; ++colIndex)
						{
							byte colorIndex = decoded[decodedPosition++];
							// this might look like it's a bug, but we need to store in the order
							// that we're going to read out (atlas/packed image BGRA order)
							if (colorIndex < this.bitmapColorTableSize)
								System.Buffer.BlockCopy(decoded, 4 * colorIndex, dstBuffer,
									targetPosition, 4);
							targetPosition += 4;
						}
						decodedPosition += rowPadding;
					}
				}
			} else { // Not colormapped
				// The first of each pixel's 4 decoded bytes goes to offset 3 and the next three to
				// offsets 0 to 2, so decoded 80 10 20 30 is stored as 10 20 30 80.
				int decodedPosition = 0;
				// RGB bitmap
				if(isRotated)
				{
					for (int row = 0; row != this.Height; ++row)
					{
						int targetPosition = ((((y + this.Width - 1) * atlasWidth) + (x + row)) * 4);
						for (int col = 0; col != this.Width; ++col)
						{
							// this might look like it's a bug, but we need to store in the order
							// that we're going to read out (atlas/packed image BGRA order)
							dstBuffer[targetPosition]     = decoded[decodedPosition + 1];	// R
							dstBuffer[targetPosition + 1] = decoded[decodedPosition + 2];	// G
							dstBuffer[targetPosition + 2] = decoded[decodedPosition + 3];	// B
							dstBuffer[targetPosition + 3] = decoded[decodedPosition];		// A
							decodedPosition	+= 4;
							targetPosition  -= stride;
						}
					}
				}
				else
				{
					int heightOffset = (y + this.Height);
					for (int rowIndex = 0; rowIndex < this.Height; ++rowIndex)
					{
						int targetPosition = ((heightOffset - rowIndex) * stride) + (x * 4);
						for (int colIndex = 0; colIndex != this.Width; ++colIndex)
						{
							// this might look like it's a bug, but we need to store in the order
							// that we're going to read out (atlas/packed image BGRA order)
							dstBuffer[targetPosition]     = decoded[decodedPosition + 1];	// R
							dstBuffer[targetPosition + 1] = decoded[decodedPosition + 2];	// G
							dstBuffer[targetPosition + 2] = decoded[decodedPosition + 3];	// B
							dstBuffer[targetPosition + 3] = decoded[decodedPosition];		// A
							decodedPosition	+= 4;
							targetPosition  += 4;
						}
					}
				}
			}
		}

		#endregion Methods 
	}
}
