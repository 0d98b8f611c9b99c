/*
 * Builds a small SWF in memory with the SaBits writer, writes it under the storage data path and
 * loads it through the resource loader into the cache. The tests then check the parsed header and
 * labels, the decoded bitmap pixels, playback against engine frames, hit testing and the
 * placeholder. The last two check parsing of PlaceObject3 and that broken files are not cached.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Plugins.SWF;
using BitMiracle.LibJpeg.Classic;
using Braredex.SWF;
using GARVILIO.Swf;
using UnityEngine;
using Xunit;
using static Host.Scenes;
using W = Host.Scenes.SaBits;

/// <summary>
/// Tests in one xUnit collection do not run in parallel, which these need because each one
/// re-initialises the shared engine host.
/// </summary>
[Collection("Engine")]
public class SwfTests
{
	// An 8x8 JPEG of green (0, 200, 0).
	private static byte[] Jpeg()
	{
		MemoryStream ms = new MemoryStream();
		jpeg_compress_struct c = new jpeg_compress_struct(new jpeg_error_mgr());
		c.jpeg_stdio_dest(ms);
		c.Image_width = c.Image_height = 8;
		c.Input_components = 3;
		c.In_color_space = J_COLOR_SPACE.JCS_RGB;
		c.jpeg_set_defaults();
		c.jpeg_set_quality(100, true);
		c.jpeg_start_compress(true);
		// One scanline of 8 RGB pixels; only every green byte (index 1, 4, 7, …) is set to 200,
		// and the same row is written for all 8 lines.
		byte[] row = new byte[24];
		for (int i = 1; i < 24; i += 3) row[i] = 200;
		for (int y = 0; y < 8; y++) c.jpeg_write_scanlines(new[] { row }, 1);
		c.jpeg_finish_compress();
		return ms.ToArray();
	}

	private static W Place(int depth, int character, int x)
	{
		// PlaceObject2 flags: 0x06 places a new character with a matrix, 0x05 moves the existing
		// one at that depth to a new matrix; x is in twips, so 2000 is 100 px.
		W p = new W().U8(character > 0 ? 0x06 : 0x05).U16(depth);
		if (character > 0) p.U16(character);
		return p.Matrix(0, x, 0);
	}

	// 200x150 px at 10 fps. Label "idle", frame 0: a 3x2 lossless bitmap (palette red / transparent,
	// rows padded to 4 bytes) at depth 1 and an 8x8 JPEG at x 100 at depth 2; frame 1 moves depth 1 to x 10.
	private static byte[] Swf(bool compressed)
	{
		byte[] pixels = { 255, 0, 0, 255, 0, 0, 0, 0, 0, 0, 1, 0, 1, 1, 0, 0 };
		// SWF tag codes: 36 DefineBitsLossless2 (id 1, format 3, 3x2), 21 DefineBitsJPEG2 (id 2),
		// 2 DefineShape, 43 FrameLabel, 26 PlaceObject2, 1 ShowFrame, 0 End.
		W tags = new W()
			.Tag(36, new W().U16(1).U8(3).U16(3).U16(2).U8(1).Raw(SaZlib(pixels)))
			.Tag(21, new W().U16(2).Raw(Jpeg()))
			.Tag(2, SaShape(3, 1, 3, 2)).Tag(2, SaShape(4, 2, 8, 8))
			.Tag(43, new W().Raw(Encoding.ASCII.GetBytes("idle\0")))
			.Tag(26, Place(1, 3, 0)).Tag(26, Place(2, 4, 2000)).Tag(1, new W())
			.Tag(26, Place(1, 0, 200)).Tag(1, new W()).Tag(0, new W());
		// The frame rect is in twips (4000x3000 is 200x150 px), the rate is 8.8 fixed point (10 <<
		// 8 is 10 fps), and the count is 2 frames.
		byte[] body = new W().Rect(4000, 3000).U16(10 << 8).U16(2).Raw(tags.Bytes()).Bytes();
		// The length field counts the 8 header bytes plus the uncompressed body even for "CWS",
		// where only the body is zlib-compressed.
		return new W().Raw(Encoding.ASCII.GetBytes(compressed ? "CWS" : "FWS")).U8(10).U32(body.Length + 8)
			.Raw(compressed ? SaZlib(body) : body).Bytes();
	}

	private static void InitEngine()
	{
		// A fresh random temp folder per call keeps files written by one test out of the next.
		EngineHost.Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Host.Runner.FindRoot());
	}

	private static void Write(string path, byte[] data)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(PathUtils.StorageDataPath + path));
		File.WriteAllBytes(PathUtils.StorageDataPath + path, data);
	}

	// Loads hero.swf and a 4x2 picture through the resource loader and puts the swf in the cache.
	private static SwfWrapper LoadHero()
	{
		InitEngine();
		GameModel.SettingsWrapper.Init();
		Holder.Create();
		EngineHost.RegisterPrefab("Quad", () => { GameObject q = new GameObject("Quad"); q.AddComponent<MeshFilter>(); q.AddComponent<MeshRenderer>(); return q; });
		Write("swfs/hero.swf", Swf(true));
		Write("pics/pic.png", new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 4, 0, 0, 0, 2 });
		bool loaded = false;
		Holder.ResourceLoader.LoadFiles(new Dictionary<string, FileObject>
		{
			{ "hero", new FileObject { id = "hero", type = "swf", path = "swfs/hero", md5 = "-", scaleFactor = 1, alphaTest = true } },
			{ "pic", new FileObject { id = "pic", type = "png", path = "pics/pic", md5 = "-", scaleFactor = 0.5f } }
		}, () => loaded = true, LoadBase.ResourceContext.Level);
		// Pumps at most 100 engine frames waiting for the load callback; if it never comes the
		// later asserts fail instead of hanging.
		for (int i = 0; i < 100 && !loaded; i++) EngineHost.Frame();
		// The swf must be in the cache before the wrapper's Init and Play look it up by id.
		Holder.ResourceLoader.PutSWFinCache("hero");
		SwfWrapper wrapper = new GameObject("hero").AddComponent<SwfWrapper>();
		wrapper.Init();
		return wrapper;
	}

	private static void AssertNear(float x, float y, Vector3 v)
	{
		Assert.Equal(x, v.x, 2);
		Assert.Equal(y, v.y, 2);
	}

	[Fact]
	public void SwfLoadsIntoCacheWithDecodedBitmaps()
	{
		LoadHero();
		Data data = Cache.Instance.GetSWFData("hero");

		Assert.Equal(2, data.FrameCount);
		Assert.Equal(10f, data.FrameRate);
		Assert.Equal(200f, data.FrameWidth);
		Assert.Equal(150f, data.FrameHeight);
		Assert.Equal(new[] { "idle" }, data.AllLabels);

		// Rows are drawn bottom-up: image row 0 is buffer row 2.
		List<BitmapTag> bitmaps = new SwfCompilationUnit(new SwfReader(Swf(false)), 1f).Tags.OfType<BitmapTag>().ToList();
		byte[] lossless = new byte[3 * 3 * 4];
		bitmaps[0].LoadBitmap(lossless, 0, 0, 3, false);
		// Each buffer row is 3 pixels × 4 bytes = 12, so offset 24 is buffer row 2, which holds
		// image row 0.
		Assert.Equal(new byte[] { 255, 0, 0, 255 }, lossless.Skip(2 * 12).Take(4));
		// Offset 2*12 + 2*4 + 3 = 35 is the alpha byte of row 2, column 2.
		Assert.Equal(0, lossless[2 * 12 + 2 * 4 + 3]);
		Assert.Equal(255, lossless[1 * 12 + 2 * 4 + 3]);
		byte[] jpeg = new byte[8 * 9 * 4];
		bitmaps[1].LoadBitmap(jpeg, 0, 0, 8, false);
		// Offset 32 begins the second buffer row; the ranges allow for JPEG loss around green 200.
		Assert.InRange(jpeg[32], 0, 8);
		Assert.InRange(jpeg[33], 192, 208);
		Assert.Equal(255, jpeg[35]);
	}

	[Fact]
	public void LabelPlaysFrameByFrameToItsEnd()
	{
		SwfWrapper wrapper = LoadHero();
		int ends = 0;
		wrapper.swfAnimation.OnPlayEnd += p => ends++;
		wrapper.Play("hero", "idle", true, false, WrapMode.Once);
		Mesh mesh = wrapper.swfAnimation.GetComponent<MeshFilter>().mesh;

		// Two SWF frames at 10 fps give 0.2 s.
		Assert.Equal(0.2f, wrapper.swfAnimation.GetLabelDuration("idle"), 3);
		// With four vertices per quad, vertex 2 is a corner of the 3x2 bitmap and vertex 6 one of
		// the JPEG placed at x 100, so 100 + 8 = 108; y runs downward as negatives.
		AssertNear(3, -2, mesh.vertices[2]);
		AssertNear(108, -8, mesh.vertices[6]);
		EngineHost.Frames(3);
		AssertNear(5, 0, mesh.vertices[0]);
		EngineHost.Frames(4);
		AssertNear(10, 0, mesh.vertices[0]);
		Assert.True(wrapper.IsPlaying);
		EngineHost.Frames(6);
		// Thirteen engine frames in all pass the 0.2 s label with WrapMode.Once, and OnPlayEnd
		// fires exactly once.
		Assert.False(wrapper.IsPlaying);
		Assert.Equal(1, ends);

		wrapper.Play("hero", "idle", true, false, WrapMode.Loop);
		EngineHost.Frames(30);
		Assert.True(wrapper.IsPlaying);

		wrapper.SetPlaceholder("pic");
		Assert.False(wrapper.swfAnimation.gameObject.activeSelf);
		Assert.True(wrapper.placeHolder.gameObject.activeSelf);
		// The 4x2 picture loaded with scaleFactor 0.5 gives 4 × 0.5 = 2 and 2 × 0.5 = 1.
		Assert.Equal(new Vector3(2, 1, 1), wrapper.placeHolder.transform.localScale);
		Assert.Throws<SwfExeption>(() => wrapper.Play("hero", "run", true, false, WrapMode.Once));
	}

	[Fact]
	public void HitTestFollowsOpaquePixelsAndBounds()
	{
		SwfWrapper wrapper = LoadHero();
		wrapper.Play("hero", "idle", true, false, WrapMode.Once);

		// Points at x 1.5 and 2.5 fall in the bitmap's second and third columns, so transparent
		// pixels miss even inside its bounds.
		Assert.True(wrapper.IsCollide(new Vector3(1.5f, -0.5f, 0)));
		Assert.False(wrapper.IsCollide(new Vector3(2.5f, -0.5f, 0)));
		Assert.True(wrapper.IsCollide(new Vector3(2.5f, -1.5f, 0)));
		Assert.True(wrapper.IsCollide(new Vector3(104, -4, 0)));
		// x 50 lies in the gap between the bitmap (ending at 3) and the JPEG (starting at 100).
		Assert.False(wrapper.IsCollide(new Vector3(50, -4, 0)));
		// ContentRect bounds the placed content, while ContentSize is the 200x150 stage.
		Assert.Equal(new UnityEngine.Rect(0, -8, 108, 8), wrapper.ContentRect);
		Assert.Equal(new Vector2(200, 150), wrapper.ContentSize);
	}

	[Fact]
	public void PlaceObject3ReadsTheCharacterAfterItsClassName()
	{
		// PlaceObject3 (tag 70): first flag byte 0x06 has character and matrix, second byte 0x08
		// has class name, so the class name string comes before the character id 3.
		W place = new W().U8(0x06).U8(0x08).U16(1).Raw(Encoding.ASCII.GetBytes("Hero\0")).U16(3).Matrix(0, 2000, 0);
		byte[] body = new W().Rect(4000, 3000).U16(10 << 8).U16(1).Raw(new W().Tag(70, place).Tag(1, new W()).Tag(0, new W()).Bytes()).Bytes();
		byte[] swf = new W().Raw(Encoding.ASCII.GetBytes("FWS")).U8(10).U32(body.Length + 8).Raw(body).Bytes();

		ISwfTag tag = new SwfCompilationUnit(new SwfReader(swf), 1f).Tags.Single(t => t is PlaceObject3Tag);

		Assert.Equal(TagType.PlaceObject3, tag.TagType);
		Assert.Equal(3, ((PlaceObject3Tag)tag).Character);
		Assert.Equal(100f, ((PlaceObject3Tag)tag).Matrix.TranslateX, 3);
	}

	[Fact]
	public void BrokenSwfIsNotCached()
	{
		InitEngine();
		byte[] swf = Swf(false);

		// Three ways to fail: a wrong signature, a file cut 30 bytes short, and a "CWS" header
		// over data that is not zlib.
		Assert.Null(Cache.Instance.AddSWFData(Encoding.ASCII.GetBytes("GIF89a, not a swf"), "gif"));
		Assert.Null(Cache.Instance.AddSWFData(swf.Take(swf.Length - 30).ToArray(), "cut"));
		Assert.Null(Cache.Instance.AddSWFData(Encoding.ASCII.GetBytes("CWS\n\0\0\0\0broken zlib"), "cws"));
		// A failed add leaves nothing cached under its key.
		Assert.Null(Cache.Instance.GetSWFData("cut"));
	}
}
