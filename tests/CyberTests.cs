/*
 * Tests the game end to end by reflecting on its private fields and methods, and tests the library
 * classes on their own. Each CyberTests case builds a new game and runs one frame. It then feeds
 * key events through the form's protected handlers, so the keyboard device tied to the form sees
 * them, and reads state back between frames. Tests are kept from running in parallel.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CyberLibrary;
using Microsoft.DirectX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization=true)]

// Drives the game's form as Main does: constructor, Initialize, Show, then Run once a frame, with key events.
public class CyberTests : IDisposable
{
	const BindingFlags all=BindingFlags.Instance|BindingFlags.NonPublic|BindingFlags.Public;
	Main.Cyber game;

	public CyberTests()
	{
		// Game files are read by relative paths such as Knight\Knight.c3d, so the working
		// directory is moved to the test output folder first.
		Environment.CurrentDirectory=AppDomain.CurrentDomain.BaseDirectory;
		game=new Main.Cyber();
		// Initialize must succeed before Show. The single Run afterwards gives the title screen
		// its first-entry frame.
		Assert.True((bool)Call("Initialize"));
		game.Show();
		Run();
	}
	public void Dispose() { game.Dispose(); }

	object Call(string name) { return typeof(Main.Cyber).GetMethod(name,all).Invoke(game,null); }
	object Get(string name) { return typeof(Main.Cyber).GetField(name,all).GetValue(game); }
	void Set(string name,object value) { typeof(Main.Cyber).GetField(name,all).SetValue(game,value); }
	object Hero(string name) { return Get("hero").GetType().GetField(name).GetValue(Get("hero")); }
	/// <summary>
	/// The value is written back with Set because, if hero is a struct, GetValue hands out a boxed
	/// copy and the change would otherwise be lost.
	/// </summary>
	void SetHero(string name,object value) { object hero=Get("hero"); hero.GetType().GetField(name).SetValue(hero,value); Set("hero",hero); }
	int Screen { get { return (int)Get("screen"); } }
	Character HeroCHA { get { return (Character)Get("heroCHA"); } }
	Character[] Knights { get { return (Character[])Get("knightCHA"); } }
	Vector3 Pos(string model) { return ((Model)Get(model)).GetPos(); }

	void Run(int frames=1)
	{
		// DoEvents lets the form handle its queued messages, such as a close, between frames.
		for(int i=0;i<frames;i++) { Call("Run"); Application.DoEvents(); }
	}
	void Key(Keys key,bool down)
	{
		// Calling the protected handler raises KeyDown or KeyUp directly, without the form needing
		// focus.
		typeof(Control).GetMethod(down?"OnKeyDown":"OnKeyUp",all).Invoke(game,new object[]{new KeyEventArgs(key)});
	}
	/// <summary>
	/// Press spans two frames so the game sees the key pushed (state 1) and then let go (state 2).
	/// </summary>
	void Press(Keys key) { Key(key,true); Run(); Key(key,false); Run(); }
	void Hold(Keys key,int frames) { Key(key,true); Run(frames); Key(key,false); Run(); }
	// From the title into play on stage 0, the name screen cut short, every enemy put out of the way.
	void Play()
	{
		Press(Keys.Z);
		// Setting count ahead cuts the name screen's wait short. The check on screen 2 confirms
		// play has begun.
		Set("count",200.0f);
		Run(2);
		Assert.Equal(2,Screen);
		foreach(Character cha in Knights) cha.energy=0;
	}
	// Knight 0, standing still the given distance in front of the hero (who faces -Z), facing the same way.
	Character Enemy(float ahead,int energy)
	{
		Character cha=Knights[0];
		cha.energy=energy;
		cha.move.Z=0;
		cha.rotate.Y=0;
		cha.transform=Matrix.Translation(HeroCHA.GetPos().X,10,HeroCHA.GetPos().Z-ahead);
		return cha;
	}

	[Fact]
	public void StartShowsTitleAndEscEndsTheGame()
	{
		Run(10);
		Assert.Equal(0,Screen);
		Assert.Contains("FPS=",game.Text);
		Key(Keys.Escape,true);
		Assert.False(game.Created);
		game.Dispose();
	}

	[Fact]
	public void ZOnTitleStartsAFreshGameAtStage0()
	{
		Press(Keys.Z);
		Assert.Equal(1,Screen);
		Assert.Equal(0,(int)Get("stage"));
		Assert.Equal(0,(int)Hero("level"));
		Assert.Equal(100,HeroCHA.energy);
		Assert.Equal(100,HeroCHA.maxEnergy);
		// This is stage 0's entry position taken from startPos.
		Assert.Equal(new Vector3(5500,200,300),HeroCHA.GetPos());
	}

	[Fact]
	public void NameScreenPlacesTheStageEnemiesThenPlayBeginsAfterTwoSeconds()
	{
		Press(Keys.Z);
		Stopwatch watch=Stopwatch.StartNew();
		Assert.Equal(100,Knights.Length);
		Model ground=(Model)Get("groundMDL");
		Microsoft.DirectX.Direct3D.IntersectInformation inter;
		foreach(Character cha in Knights)
		{
			Assert.Equal(0,cha.type);
			Assert.InRange(cha.energy,20,24);
			Assert.InRange(cha.move.Z,-150,-145);
			Assert.True(cha.distance==500||cha.distance==1500);
			// A ray cast straight down from each knight must hit the ground mesh, so every knight
			// is placed over the ground and not beyond its edge.
			Assert.True(ground.mesh.Intersect(cha.GetPos(),new Vector3(0,-1,0),out inter));
		}
		while(Screen==1) Run();
		// The wait is measured on the real clock, and Present paces frames, so the range allows
		// for slack around two seconds.
		Assert.InRange(watch.Elapsed.TotalSeconds,1.7,2.6);
	}

	[Fact]
	public void ArrowsWalkAndTurnTheHeroOnTheGround()
	{
		Play();
		Hold(Keys.Up,30);
		Vector3 pos=HeroCHA.GetPos();
		Assert.Equal(5500,pos.X,1);
		Assert.InRange(pos.Z,0,200);
		// The hero starts at height 200 and must have come down onto the ground at 10 while
		// walking along -Z.
		Assert.Equal(10,pos.Y,1);
		Hold(Keys.Down,10);
		Assert.True(HeroCHA.GetPos().Z>pos.Z);
		Hold(Keys.Right,30);
		Assert.InRange(HeroCHA.rotate.Y,60,120);
		// Facing +X at the ground's edge: the hero slides or stops, but stays on the ground.
		HeroCHA.rotate.Y=270;
		HeroCHA.transform=Matrix.Translation(6950,10,0);
		Hold(Keys.Up,30);
		Assert.InRange(HeroCHA.GetPos().X,6000,7000);
		Assert.Equal(10,HeroCHA.GetPos().Y,1);
	}

	[Fact]
	public void SwordHitsChainsAndAKillGivesExperienceLevelAndMedicine()
	{
		Play();
		Character cha=Enemy(150,100);
		Press(Keys.Z);
		Assert.Equal("SWORD",Hero("state").ToString());
		for(int i=0;i<6;i++) Press(Keys.Z);
		// After seven pushes in all, attack stands at 4.
		Assert.Equal(4,(int)Hero("attack"));
		Run(20);
		Assert.True(cha.energy<100);
		// The hits knock the knight further along -Z than where it was placed.
		Assert.True(cha.GetPos().Z<150);
		while(Hero("state").ToString()=="SWORD") Run();
		Vector3 at=Enemy(150,1).GetPos();
		// With experience 49, killing a knight on 1 energy lifts the hero to level 1 and maxEnergy
		// into 110 to 119. The medicine drops at the knight's position.
		SetHero("experience",49);
		Set("count",14.0f);
		Press(Keys.Z);
		for(int i=0;i<30&&cha.energy>0;i++) Run();
		Assert.True(cha.energy<=0);
		Assert.Equal(1,(int)Hero("level"));
		Assert.InRange(HeroCHA.maxEnergy,110,119);
		Assert.Equal(at.Z,Pos("drugMDL").Z,1);
	}

	[Fact]
	public void RingThunderHitsAroundTheBoltAndTheHeroTakesNoHarm()
	{
		Play();
		SetHero("ring",1);
		Character cha=Enemy(200,1000);
		Press(Keys.X);
		Assert.Equal(0,(int)Hero("ring"));
		Assert.Equal("THUNDER",Hero("state").ToString());
		// The bolt lands at Z 100, where the knight was placed 200 ahead.
		Assert.Equal(100,Pos("thunderMDL").Z,1);
		// Moved 150 from the bolt, the knight must still be hit, which shows the strike covers an
		// area around it.
		cha.transform=Matrix.Translation(5500,10,250);
		while(Hero("state").ToString()=="THUNDER") Run();
		// Each thunder hit costs 30, so the loss is a multiple of 30.
		Assert.Equal(0,(1000-cha.energy)%30);
		Assert.True(cha.energy<1000);
		Assert.Equal(100,HeroCHA.energy);
	}

	[Fact]
	public void ShieldBlocksDamageButNotThePush()
	{
		Play();
		Key(Keys.C,true);
		Run(15);
		Assert.Equal("SHIELD",Hero("state").ToString());
		// A knight 50 ahead touches the hero. With the shield up no energy is lost, but the hero
		// is still pushed back past Z 300.
		Enemy(50,100);
		Run();
		Assert.Equal(100,HeroCHA.energy);
		Assert.True(HeroCHA.GetPos().Z>300);
		Key(Keys.C,false);
		Run(15);
		Assert.Equal("STAND",Hero("state").ToString());
	}

	[Fact]
	public void SwordSwingsAgainAfterTheShieldInterruptsIt()
	{
		Play();
		Press(Keys.Z);
		Run(3);
		Hold(Keys.C,10);
		Run(15);
		Assert.Equal("STAND",Hero("state").ToString());
		Press(Keys.Z);
		Assert.Equal("SWORD",Hero("state").ToString());
	}

	[Fact]
	public void EnemiesTurnToTheHeroAndContactAndBlowsCostEnergy()
	{
		Play();
		Character cha=Enemy(-400,100);
		cha.rotate.Y=90;
		cha.distance=500;
		// The hero is 400 away, inside the knight's notice distance of 500, so the knight turns
		// from heading 90 towards the hero.
		Run(30);
		Assert.True(cha.rotate.Y<90);
		Enemy(50,100);
		Run();
		// Touching the knight costs 2 energy and pushes the hero back.
		Assert.Equal(98,HeroCHA.energy);
		Assert.True(HeroCHA.GetPos().Z>300);
		// A knight 150 behind, in its 48 to 75 animation and set at frame 59, costs the hero 2
		// more.
		Enemy(-150,100).SetAnimation(48,75,1.0f,false);
		cha.frame=59;
		Run();
		Assert.Equal(96,HeroCHA.energy);
	}

	[Fact]
	public void ItemsAreTakenAndTheDisplayShowsEnergyAndRings()
	{
		Play();
		Run();
		Vector3 pos=HeroCHA.GetPos();
		foreach(string item in new string[]{"ringMDL","swordMDL","armorMDL","drugMDL"})
			((Model)Get(item)).transform=Matrix.Translation(pos);
		HeroCHA.energy=50;
		Run();
		Assert.Equal(1,(int)Hero("ring"));
		Assert.Equal(11,(int)Hero("strength"));
		Assert.InRange((float)Hero("guard"),0.99f,1.0f);
		Assert.Equal(100,HeroCHA.energy);
		// A ring that has been taken is moved out to X 10000.
		Assert.Equal(10000,Pos("ringMDL").X);
		HeroCHA.energy=50;
		Run();
		Cyber3D cyber3D=(Cyber3D)Get("cyber3D");
		Bitmap screen=(Bitmap)typeof(Microsoft.DirectX.Direct3D.Device).GetField("backBuffer",all).GetValue(cyber3D.device);
		// With energy 50 of 100, the bar starting at x 15 changes colour after 50 pixels and ends
		// at 100.
		Assert.NotEqual(screen.GetPixel(15+49,20),screen.GetPixel(15+50,20));
		Assert.Equal(screen.GetPixel(15+50,20),screen.GetPixel(15+99,20));
		Assert.NotEqual(screen.GetPixel(15+99,20),screen.GetPixel(15+100,20));
		Assert.NotEqual(screen.GetPixel(640-30,30),screen.GetPixel(640-30,60));
	}

	[Fact]
	public void WalkingPastAnExitEntersTheLinkedStage()
	{
		Play();
		// Each row gives the current stage, an X and Z past one of its exits, and the stage that
		// exit leads to.
		int[,] links={{0,5500,-6010,1},{1,6010,0,0},{1,0,-6010,2},{2,0,-6010,1},{2,0,6010,3},{3,6010,0,2},{3,-6010,0,4},{4,6010,0,3}};
		for(int i=0;i<links.GetLength(0);i++)
		{
			Set("stage",links[i,0]);
			HeroCHA.transform=Matrix.Translation(links[i,1],10,links[i,2]);
			Run();
			Assert.Equal(1,Screen);
			Assert.Equal(links[i,3],(int)Get("stage"));
			Run();
			// The knights take on the new stage's type one frame after the change. On stage 4,
			// knight 50 has type 5.
			Assert.Equal(links[i,3],Knights[0].type);
			if(links[i,3]==4) Assert.Equal(5,Knights[50].type);
			Set("count",200.0f);
			Run(2);
			foreach(Character cha in Knights) cha.energy=0;
		}
	}

	[Fact]
	public void GameOverWaitsThreeSecondsThenTheTitleStartsAgain()
	{
		Play();
		// Level 3 and stage 1 are set here so that the restart can be seen to reset both to 0.
		SetHero("level",3);
		Set("stage",1);
		HeroCHA.energy=1;
		Enemy(50,100);
		Run();
		Assert.Equal(3,Screen);
		Press(Keys.Z);
		// Game over ignores Z until its wait has passed. By the end of the wait the hero lies with
		// rotate.X at 90.
		Assert.Equal(3,Screen);
		Run(200);
		Assert.Equal(90,HeroCHA.rotate.X);
		Press(Keys.Z);
		Assert.Equal(0,Screen);
		Press(Keys.Z);
		Assert.Equal(1,Screen);
		Assert.Equal(0,(int)Get("stage"));
		Assert.Equal(0,(int)Hero("level"));
		Assert.Equal(100,HeroCHA.energy);
		Assert.Equal(0,HeroCHA.rotate.X);
	}

	[Fact]
	public void KillingTheBossShowsTheEndingThenTheTitle()
	{
		Play();
		Enemy(150,1).type=5;
		Press(Keys.Z);
		Run(20);
		Assert.Equal(4,Screen);
		Press(Keys.Z);
		// The ending also ignores Z until its wait has passed.
		Assert.Equal(4,Screen);
		Run(300);
		Press(Keys.Z);
		Assert.Equal(0,Screen);
	}

	[Fact]
	public void EscQuitsDuringPlay()
	{
		Play();
		Key(Keys.Escape,true);
		Assert.False(game.Created);
		game.Dispose();
	}
}

public class CyberLibraryTests
{
	[Fact]
	public void InputGivesPushOnReleaseAndUp()
	{
		Form form=new Form();
		CyberInput input=new CyberInput(form);
		MethodInfo raise=typeof(Control).GetMethod("OnKeyDown",BindingFlags.Instance|BindingFlags.NonPublic);
		int state=0;
		raise.Invoke(form,new object[]{new KeyEventArgs(Keys.Z)});
		// The state goes 1 on the push, 3 while held, 2 on release and 0 after that.
		input.GetInputState(Microsoft.DirectX.DirectInput.Key.Z,ref state); Assert.Equal(1,state);
		input.GetInputState(Microsoft.DirectX.DirectInput.Key.Z,ref state); Assert.Equal(3,state);
		typeof(Control).GetMethod("OnKeyUp",BindingFlags.Instance|BindingFlags.NonPublic).Invoke(form,new object[]{new KeyEventArgs(Keys.Z)});
		input.GetInputState(Microsoft.DirectX.DirectInput.Key.Z,ref state); Assert.Equal(2,state);
		input.GetInputState(Microsoft.DirectX.DirectInput.Key.Z,ref state); Assert.Equal(0,state);
		form.Dispose();
	}

	[Fact]
	public void AnimationLoopsBackToStartOrHoldsAtEnd()
	{
		Character cha=new Character();
		cha.SetAnimation(0,48,1.0f,true);
		cha.Draw(null,0.5f);
		// Speed 1 over half a second is 30 frames. The next half second reaches 60, which is past
		// 48, so the loop sends frame back to 0.
		Assert.Equal(30,cha.frame);
		cha.Draw(null,0.5f);
		Assert.Equal(0,cha.frame);
		cha.SetAnimation(48,75,1.0f,false);
		cha.Draw(null,1.0f);
		// 48 plus 60 frames is 108, which is past 75, so the animation that does not loop holds at
		// 75.
		Assert.Equal(75,cha.frame);
	}

	[Fact]
	public void GetDirDegreeFacesTheTargetOnEachSide()
	{
		Vector3 o=new Vector3(0,0,0);
		// Heading 0 faces -Z and 90 faces -X, matching the hero walking along -Z at heading 0.
		Assert.Equal(0,CyberExtension.GetDirDegree(o,new Vector3(0,0,-100)),3);
		Assert.Equal(90,CyberExtension.GetDirDegree(o,new Vector3(-100,0,0)),3);
		Assert.Equal(180,CyberExtension.GetDirDegree(o,new Vector3(0,0,100)),3);
		Assert.Equal(270,CyberExtension.GetDirDegree(o,new Vector3(100,0,0)),3);
	}

	[Fact]
	public void C3DFileLoadsItsPartsAndACopySharesThem()
	{
		Environment.CurrentDirectory=AppDomain.CurrentDomain.BaseDirectory;
		Character knight=new Character(),copy=new Character();
		knight.type=2;
		knight.LoadC3DFile(null,"Knight\\","Knight.c3d");
		copy.Copy(knight);
		FieldInfo parts=typeof(Character).GetField("parts",BindingFlags.Instance|BindingFlags.NonPublic);
		Assert.Single((Model[])parts.GetValue(knight));
		// Knight.c3d names one mesh, and the copy holds that same array instead of loading its
		// own.
		Assert.Same(parts.GetValue(knight),parts.GetValue(copy));
		Assert.Equal(2,copy.type);
	}
}
