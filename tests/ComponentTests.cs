// Components no scene of the project places, run by their callers from tests/Layouts.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using S = MyNgui.Scalable;

public class ComponentTests
{
	static void Open(string layout, int w = 640, int h = 1136)
	{
		Play.Fresh(null, w, h);
		Play.Load(Path.Combine(Host.DataPath, "tests", "Layouts", layout + ".layout"));
	}

	static Vector3 At(string path) { return Play.Go(path).transform.localPosition; }

	static void Cam(float x, float y, float w, float h)
	{
		Rect r = Play.Get<Camera>("Cam").rect;
		Assert.Equal(new[] { x, y, w, h }, new[] { r.x, r.y, r.width, r.height }, (a, b) => Mathf.Abs(a - b) < 1e-3f);
	}

	// The sprites shown frame by frame over that time, repeats dropped.
	static string Seq(string path, float seconds)
	{
		var ls = new List<string>();
		for (int i = 0; i < (int)System.Math.Round(seconds * 30f); i++)
		{
			Host.Frame();
			string s = Play.Sprite(path);
			if (ls.Count == 0 || ls[ls.Count - 1] != s) ls.Add(s);
		}
		return string.Join(",", ls);
	}

	[Fact]
	public void ScreenFitting()
	{
		bool b = S.bScalable; S.enumDirection d = S.E_Direction; S.enumWidthSize ws = S.E_WidthSize; float f = S.fScalableDiffPos;
		try
		{
			S.fScalableDiffPos = 0f;
			Open("Screen", 720, 1280);
			Assert.Equal(500f, At("V/Top").y);
			Assert.Equal(600f, At("P/Header").y);
			Cam(0f, 0f, 1f, 1f);
			Open("ScreenH", 1280, 720);
			Assert.Equal(0f, At("H/Left").x);

			// 3:4: the top and bottom come in, the panels move, bars at the sides.
			Open("Screen", 768, 1024);
			float fShift = (0.75f - 0.5633188f) * 756.23267f;
			Assert.Equal(500f - fShift, At("V/Top").y, 2);
			Assert.Equal(-500f + fShift, At("V/Under").y, 2);
			Assert.Equal(new Vector3(0f, 56f, 0f), At("P/Main"));
			Assert.Equal(488f, At("P/Header").y);
			Assert.Equal(-613f, At("P/Footer").y);
			Cam(0.125f, 0f, 0.75f, 1f);
			Open("ScreenH", 1024, 768);
			fShift = (0.75f - 0.5626535f) * 754.2636f;
			Assert.Equal(fShift, At("H/Left").x, 2);
			Assert.Equal(-fShift, At("H/Right").x, 2);

			// 9:19.5: bars above and below.
			Open("Screen", 900, 1950);
			Cam(0f, 0.0897f, 1f, 0.8205f);
			Play.NoErrors();
		}
		finally { S.bScalable = b; S.E_Direction = d; S.E_WidthSize = ws; S.fScalableDiffPos = f; }
	}

	[Fact]
	public void FacesBlinkAndCrossfade()
	{
		Open("Faces");
		CharaFaceChange cfc = Play.Get<CharaFaceChange>("Face");
		cfc.SwitchFace("Ft_01");
		Assert.Equal("f1,f1b,f1c,f1,f1b,f1c,f1", Seq("Face", 2f));
		cfc.SwitchFace("Ft_02");
		Assert.Equal("f2", Seq("Face", 4f));

		// The old face stays in front while the new one fades in on the back sprite.
		CharaFaceChange_2 cfc2 = Play.Get<CharaFaceChange_2>("Face2");
		cfc2.SwitchFace("Ft_02");
		UISprite back = Play.Get<UISprite>("Face2/Back");
		Assert.True(back.enabled);
		Assert.Equal("b", back.spriteName);
		Assert.Equal("a", Play.Sprite("Face2"));
		Play.Wait(0.25f);
		Assert.InRange(back.alpha, 0.3f, 0.7f);
		Play.Wait(0.3f);
		Assert.Equal(1f, back.alpha);
		cfc2.SwitchFace("Ft_03");
		Assert.Equal("c,c2,c", Seq("Face2", 1.2f));
		Play.NoErrors();
	}

	[Fact]
	public void SpriteAnimationStartPauseEnd()
	{
		Open("SpriteAnim");
		NGUISpriteAnimation anim = Play.Get<NGUISpriteAnimation>("Anim");
		Assert.Equal("s0", Seq("Anim", 1f));
		anim._AnimationStart();
		Assert.Equal("s0,s1,s2,s0,s1", Seq("Anim", 0.6f));
		anim._AnimationPause();
		Assert.Equal("s1", Seq("Anim", 1f));
		anim._AnimationEnd(true);
		Assert.Equal("s0", Seq("Anim", 1f));
		anim._AnimationStart();
		anim._AnimationEnd();
		Assert.Equal("s0,s1,s2,s0", Seq("Anim", 1.5f));
		// A prefix switches to its frames.
		anim._AnimationStart("t");
		Assert.Equal("t0,t1,t0", Seq("Anim", 0.3f));
		Play.NoErrors();
	}

	static float Alpha(string path) { return Play.Get<UISprite>(path).alpha; }

	[Fact]
	public void SmallComponents()
	{
		Open("Small");
		Assert.True(Play.Get<Animation>("Mabuta").IsPlaying("MabutaAnimation"));
		foreach (string s in new[] { "Front", "Front/A", "Front/B" })
			Assert.Equal(4000, Play.Go(s).renderer.material.renderQueue);

		// The button sends {"1", "Jump"}: the clip plays a second later.
		Play.Click("Anim/Btn");
		Play.Wait(0.8f);
		Assert.False(Play.Get<Animation>("Anim").isPlaying);
		Play.Wait(0.3f);
		Assert.True(Play.Get<Animation>("Anim").IsPlaying("Jump"));

		// The fade ends and its object goes.
		Assert.Null(Play.Go("Fade"));

		// The fairy flies to the end of one of the paths and back.
		float y = At("Fairy").y;
		Assert.Contains(y, new[] { 100f, 200f, 300f });
		Play.Wait(8.9f);
		Assert.InRange(At("Fairy").x, 295f, 300f);
		Play.Wait(5f);
		Assert.InRange(At("Fairy").x, 145f, 155f);
		Assert.Equal(y, At("Fairy").y);

		// White out then in on one overlay; black in on a new one; black out then in.
		GameObject om = Play.Go("OM");
		om.SendMessage("WaitForWhiteOut", 0.5f);
		Play.Wait(0.6f);
		Assert.Equal(1f, Alpha("Panel/WhiteOut(Clone)"));
		om.SendMessage("WaitForWhiteIn", 0.5f);
		Play.Wait(0.3f);
		Assert.InRange(Alpha("WhiteOut(Clone)"), 0.1f, 0.9f);
		Play.Wait(0.3f);
		Assert.Null(Play.Go("WhiteOut(Clone)"));
		om.SendMessage("WaitForWhiteIn", 0.5f);
		Assert.Equal(1f, Alpha("Panel/WhiteIn(Clone)"));
		om.SendMessage("WaitForBlackIn", 0.5f);
		Play.Wait(0.5f);
		Assert.Equal(0f, Alpha("Panel/BlackIn(Clone)"));
		Play.Wait(0.2f);
		Assert.Null(Play.Go("BlackIn(Clone)"));
		Assert.Null(Play.Go("WhiteIn(Clone)"));
		om.SendMessage("WaitForBlackOut", 0.5f);
		Play.Wait(0.6f);
		Assert.Equal(1f, Alpha("Panel/Black(Clone)"));
		om.SendMessage("WaitForBlackIn", 0.5f);
		Play.Wait(0.7f);
		Assert.Null(Play.Go("Black(Clone)"));
		Play.NoErrors();
	}
}
