/*
 * Runs a small 3D action game in a fixed 640x480 window, built on the CyberLibrary wrappers around
 * Managed DirectX. Main calls Initialize, then repeatedly calls Run and pumps window messages
 * while the form exists. Run ticks the shared timer and dispatches on the current screen number.
 * Each screen method is called once per frame: it does its one-time setup when IsScreenChanged
 * reports a switch, then updates and draws. Every screen method shares the fields for the hero,
 * the enemy array, the item models, count and stage, so a screen relies on the state the previous
 * screen left behind.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.Direct3D;
using CyberLibrary;

namespace Main
{
	public partial class Cyber : Form
	{
		//画面設定==========================================================
		private const int TITLE_SCREEN      = 0;//タイトル画面
		private const int NAME_SCREEN       = 1;//ネーム画面
		private const int MAIN_SCREEN       = 2;//メイン画面
		private const int GAME_OVER_SCREEN  = 3;//ゲームオーバー画面
		private const int GAME_CLEAR_SCREEN = 4;//ゲームクリア画面
		//状態変数==========================================================
		private int  screen=TITLE_SCREEN;                 //画面
		/// <summary>
		/// Set by ChangeScreen and consumed by IsScreenChanged, so the setup block of the next
		/// screen runs only on its first frame. It starts true so the first screen also gets its
		/// setup.
		/// </summary>
		private bool changeScreen=true;                   //画面を切り替えるかどうか
		//入力用変数========================================================
		private const int KEY_PUSH    = 1;
		/// <summary>
		/// Values that input.GetInputState writes into the key fields below. Code here treats PUSH
		/// as the first frame of a press, ON as held and RELEASE as the frame the key is let go.
		/// </summary>
		private const int KEY_RELEASE = 2;
		private const int KEY_ON      = 3;
		private int keyUp,keyDown,keyLeft,keyRight,keyZ,keyX,keyC;
		//サウンド番号======================================================
		private int cutWAV,cut2WAV,getWAV,thunderWAV,levelUpWAV,heroWAV,hero2WAV,enemyWAV,bossWAV;
		//オブジェクト宣言==================================================
		private CyberLibrary.Cyber3D   cyber3D  = new CyberLibrary.Cyber3D();//cyber3D
		private CyberLibrary.CyberTimer timer   = new CyberLibrary.CyberTimer();//タイマー
		private CyberLibrary.CyberInput input   = null;//入力
		private CyberLibrary.CyberAudio audio   = null;//オーディオ
		private CyberLibrary.Character  heroCHA = new CyberLibrary.Character();//主人公
		private CyberLibrary.Character[] knightCHA  = null;//敵
		private CyberLibrary.Model groundMDL    = new CyberLibrary.Model();//地面
		private CyberLibrary.Model ground2MDL   = new CyberLibrary.Model();//地面
		private CyberLibrary.Model thunderMDL   = new CyberLibrary.Model();//雷
		private CyberLibrary.Model swordMDL     = new CyberLibrary.Model();//剣
		private CyberLibrary.Model armorMDL     = new CyberLibrary.Model();//鎧
		private CyberLibrary.Model drugMDL      = new CyberLibrary.Model();//傷薬
		private CyberLibrary.Model ringMDL      = new CyberLibrary.Model();//指輪
		private CyberLibrary.CyberSound sound   = null;//サウンド宣言
		private Random random=new Random();//乱数
		private Sprite  sprite=null;//スプライト
		private Texture titleTEX=null,energyTEX=null,energy2TEX=null,theEndTEX=null,ringTEX=null,numberTEX=null;
		private System.Drawing.Font   sysFont=null;//システムフォント
		private Microsoft.DirectX.Direct3D.Font font=null;//フォント
		private System.Drawing.Font   sysFont2=null;//システムフォント
		private Microsoft.DirectX.Direct3D.Font font2=null;//フォント
		//その他設定========================================================
		private struct Hero
		{
			/// <summary>
			/// Turn rate in degrees per unit of timer.frameTime, set each frame from the left and
			/// right keys (±180) and zeroed while attacking.
			/// </summary>
			public float  rotate;   //回転
			public State  state;    //状態
			public int    ring;     //指輪
			public int    experience;//経験値
			public int    level;    //レベル
			public int    strength; //攻撃
			/// <summary>
			/// Multiplier on incoming damage, so a lower value means less damage; every place that
			/// lowers it clamps it at 0.1.
			/// </summary>
			public float  guard;    //防御
			/// <summary>
			/// Index of the last queued sword hit: -1 means no combo, 0 to 4 pick the end frame
			/// from attackAction.
			/// </summary>
			public int    attack;   //連続攻撃の状態
		}
		private enum State
		{
			STAND    =0,//通常
			FORWARD  =1,//移動
			BACKWARD =2,//移動
			SWORD    =3,//剣攻撃
			RING     =4,//指輪攻撃
			SHIELD   =5,//盾防御
			THUNDER  =6,//雷攻撃
		}
		private int   stage=0;//現在のステージ
		/// <summary>
		/// Shared counter whose meaning depends on the screen: intro timer on the name screen,
		/// kills-toward-a-healing-drop on the main screen, elapsed time on the end screens.
		/// </summary>
		private float count=0;
		private Hero  hero;
		/// <summary>
		/// One row per stage: {Y rotation in degrees, X, Y, Z} where the hero is placed when
		/// entering that stage forwards.
		/// </summary>
		private int[,] startPos = {{0,5500,200,300},{90,5500,200,0},{180,750,200,-5500},{90,5500,200,0},{90,5500,200,0}};
		private string[] stageName = {"タンタロスの森","イニスキリングの洞窟","クロイソスの平原",
										 "セトゥーバル城１階","セトゥーバル城２階"};
		private string[] stageFile  = {"Forest.x","Dungeon.x","Field.x","Castle.x","Castle3.x"};
		private string[] stage2File = {"Forest2.x","Dungeon2.x","Field2.x","Castle2.x","Castle4.x"};
		/// <summary>
		/// Clear colour per stage, indexed by stage like the arrays above.
		/// </summary>
		private Color[]  bgColor = {Color.FromArgb(96,160,255),Color.FromArgb(0,0,0),
									   Color.FromArgb(96,160,255),Color.FromArgb(0,0,0),
									   Color.FromArgb(0,0,0)};
		/// <summary>
		/// Experience needed to leave each level, indexed by hero.level; the last entry is large
		/// enough that it is never reached in practice.
		/// </summary>
		private int[]    levelUp      = {50,110,200,300,450,600,800,1000,1300,1700,2100,2500,3000,3500,4000,
			4500,5000,5500,6000,6500,7000,7500,8000,8500,9000,9500,10000,10500,11000,11500,
			12000,12500,13000,13500,14000,14500,15000,15500,16000,16500,17000,17500,18000,
			18500,19000,19500,20000,20500,21000,21500,22000,22500,23000,23500,24000,24500,
			25000,25500,26000,26500,27000,27500,28000,28500,29000,29500,30000,30500,31000,
			31500,32000,32500,33000,33500,34000,100000000};
		/// <summary>
		/// Sword animation frame at which a combo of hero.attack+1 hits ends. Each entry lies just
		/// past one of the hit windows checked in MainScreen (57-59, 85-87, 123-125, 147-149,
		/// 183-185), so each extra press lets one more window play.
		/// </summary>
		private int[]    attackAction = {75,105,135,165,199};
		/// <summary>
		/// Regular enemies created per stage; stage 4 also gets one extra enemy of type 5.
		/// </summary>
		private int[]    enemyNum     = {100,90,70,100,50};
		/// <summary>
		/// Per-type tables indexed by Character.type: regular enemies use type = stage (0 to 4),
		/// the extra stage-4 enemy uses type 5.
		/// </summary>
		private string[] enemyFile    = {"Knight","Dwarf","DarkKnight","Dwarf2","Knight","Black"};
		private int[]    enemyEnergy   = {20,50,100,150,150,5000};
		private float[]  enemyStrength = {4,10,15,20,25,30};
		/// <summary>
		/// Negative, because in this code negative move.Z walks a character forward (the hero's Up
		/// key also sets -500).
		/// </summary>
		private float[]  enemySpeed    = {-150,-200,-250,-300,-250,-350};
		private float[]  enemyRotate   = {30,50,70,90,50,100};
		//初期化関数========================================================
		public Cyber()
		{
			// The window is set up before the first frame, so Run's first dispatch goes to the
			// title screen with its setup pending.
			InitializeComponent();
			ChangeScreen(TITLE_SCREEN);
		}
		//コンポーネント設定================================================
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources=new System.Resources.ResourceManager(typeof(Cyber));
			this.AutoScaleBaseSize=new System.Drawing.Size(5,12);
			this.ClientSize=new System.Drawing.Size(640,480);
			this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon=((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox=false;
			this.Name="Cyber";
			this.StartPosition=System.Windows.Forms.FormStartPosition.CenterScreen;
			this.KeyDown+=new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);
		}														
		//初期設定==========================================================
		private bool Initialize()
		{
			// Device creation comes first because every mesh, texture, sprite and font below is
			// created on cyber3D.device.
			if(cyber3D.Create(this,false,true)==false) return false;
			input=new CyberLibrary.CyberInput(this);
			audio=new CyberLibrary.CyberAudio(this);
			heroCHA.LoadC3DFile(cyber3D.device,"Hero\\","Hero.c3d");
			thunderMDL.LoadMesh(cyber3D.device,"Model\\","Thunder.x");
			swordMDL.LoadMesh(cyber3D.device,"Model\\","Sword.x");
			armorMDL.LoadMesh(cyber3D.device,"Model\\","Armor.x");
			drugMDL.LoadMesh(cyber3D.device,"Model\\","Drug.x");
			ringMDL.LoadMesh(cyber3D.device,"Model\\","Ring.x");
			sound=new CyberLibrary.CyberSound(this);
			cutWAV     = sound.LoadSound("Sound\\Cut.wav");
			cut2WAV    = sound.LoadSound("Sound\\Cut2.wav");
			getWAV     = sound.LoadSound("Sound\\Get.wav");
			thunderWAV = sound.LoadSound("Sound\\Thunder.wav");
			heroWAV    = sound.LoadSound("Sound\\Hero.wav");
			hero2WAV   = sound.LoadSound("Sound\\Hero2.wav");
			enemyWAV   = sound.LoadSound("Sound\\Enemy.wav");
			bossWAV    = sound.LoadSound("Sound\\Boss.wav");
			levelUpWAV = sound.LoadSound("Sound\\LevelUp.wav");

			sprite=new Microsoft.DirectX.Direct3D.Sprite(this.cyber3D.device);
			// The final argument is the D3DX colour key, so opaque black pixels in these images
			// load as transparent.
			titleTEX  =TextureLoader.FromFile(this.cyber3D.device,"Image\\Title.png",         498, 49,0,0,Format.A1R5G5B5,Pool.Managed,Filter.None,Filter.None,unchecked((int)0xFF000000));
			energyTEX =TextureLoader.FromFile(this.cyber3D.device,"Image\\Energy.bmp",        16,  16,0,0,Format.A1R5G5B5,Pool.Managed,Filter.None,Filter.None,unchecked((int)0xFF000000));
			energy2TEX=TextureLoader.FromFile(this.cyber3D.device,"Image\\Energy2.bmp",       16,  16,0,0,Format.A1R5G5B5,Pool.Managed,Filter.None,Filter.None,unchecked((int)0xFF000000));
			theEndTEX =TextureLoader.FromFile(this.cyber3D.device,"Image\\TheEnd.jpg",       224,  45,0,0,Format.A1R5G5B5,Pool.Managed,Filter.None,Filter.None,unchecked((int)0xFF000000));
			ringTEX   =TextureLoader.FromFile(this.cyber3D.device,"Image\\Ring.bmp",          36,  48,0,0,Format.A1R5G5B5,Pool.Managed,Filter.None,Filter.None,unchecked((int)0xFF000000));
			numberTEX =TextureLoader.FromFile(this.cyber3D.device,"Image\\Number.bmp",       120,  16,0,0,Format.A1R5G5B5,Pool.Managed,Filter.None,Filter.None,unchecked((int)0xFF000000));
			sysFont=new System.Drawing.Font("MS　ゴシック",24.0f,FontStyle.Bold);
			font=new Microsoft.DirectX.Direct3D.Font(cyber3D.device,sysFont);
			sysFont2=new System.Drawing.Font("MS　ゴシック",11.0f);
			font2=new Microsoft.DirectX.Direct3D.Font(cyber3D.device,sysFont2);
			return true;
		}
		//オブジェクト開放==================================================
		protected override void Dispose(bool Disposing)
		{
			// Releases the form first, then each DirectX and audio resource. The null checks cover
			// objects that Initialize may not have reached if it returned early.
			base.Dispose(Disposing);
			cyber3D.Dispose();
			if(audio!=null) audio.Dispose();
			heroCHA.Dispose();
			if(knightCHA!=null)
				foreach(CyberLibrary.Character cha in knightCHA) cha.Dispose();
			groundMDL.Dispose();
			ground2MDL.Dispose();
			thunderMDL.Dispose();
			swordMDL.Dispose();
			armorMDL.Dispose();
			drugMDL.Dispose();
			ringMDL.Dispose();
			if(sound!=null) sound.Dispose();
			if(sprite!=null) sprite.Dispose();
			if(titleTEX!=null) titleTEX.Dispose(); if(energyTEX!=null) energyTEX.Dispose(); if(energy2TEX!=null) energy2TEX.Dispose();
			if(theEndTEX!=null) theEndTEX.Dispose(); if(ringTEX!=null) ringTEX.Dispose(); if(numberTEX!=null) numberTEX.Dispose();
			if(sysFont!=null) sysFont.Dispose();
			if(font!=null)    font.Dispose();
			if(sysFont2!=null) sysFont2.Dispose();
			if(font2!=null)    font2.Dispose();
		}
		//メイン関数========================================================
		static void Main()
		{
			// Initialize is called after construction because it needs the window handle for the
			// device and input. On failure the user sees a message and the program exits.
			using(Cyber frm=new Cyber())
			{
				if(frm.Initialize()==false)
				{ MessageBox.Show("初期化できませんでした"); return; }
				frm.Show();
				// Created turns false once the form is disposed, for example by Escape in
				// OnPrivateKeyDown, which ends this loop.
				while(frm.Created)
				{
					frm.Run();
					Application.DoEvents();
				}
				frm.Dispose();
			}
		}
		//ペイントのオーバーライド==========================================
		protected override void OnPaint(PaintEventArgs e)
		{
			// Paint messages also advance and draw a frame, so the window repaints even between
			// loop iterations.
			Run();
		}
		//スクリーン切替====================================================
		private void ChangeScreen(int scrn)
		{
			changeScreen=true;
			screen=scrn;
		}
		private bool IsScreenChanged()
		{
			// Read-and-clear: returns true exactly once after each ChangeScreen call.
			bool change=changeScreen;
			changeScreen=false;
			return change;
		}
		//キーが押された時の処理============================================
		private void OnPrivateKeyDown(object sender,System.Windows.Forms.KeyEventArgs e)
		{
			// Disposing the form makes Created false, which stops the loop in Main on its next
			// check.
			if(e.KeyCode==Keys.Escape) this.Dispose();
		}
		//メイン処理========================================================
		private void Run()
		{
			// The timer must tick before dispatch, since every screen scales movement and counters
			// by timer.frameTime.
			timer.Timer();
			this.Text="Scissor Hearts - FPS="+timer.fps;
			switch(screen)
			{
				case TITLE_SCREEN:      TitleScreen();      break;
				case NAME_SCREEN:       NameScreen();       break;
				case MAIN_SCREEN:       MainScreen();       break;
				case GAME_OVER_SCREEN:  GameOverScreen();   break;
				case GAME_CLEAR_SCREEN: GameClearScreen();  break;
			}
		}
		//名前表示スクリーン================================================
		private void NameScreen()
		{
			// A fresh time-seeded generator is built every call, though it is only used inside the
			// setup block.
			Random rnd=new Random((int)DateTime.Now.Ticks);
			Microsoft.DirectX.Direct3D.IntersectInformation inter=new Microsoft.DirectX.Direct3D.IntersectInformation();
			//変数初期化
			if(IsScreenChanged())
			{
				// Setup for a stage: start the looping music, load both ground meshes for stage,
				// and reset the hero to standing with no combo. groundMDL is also the mesh that
				// every later ray test walks on.
				audio.LoadPlayAudio("Audio\\Main.mp3",true);
				groundMDL.Dispose(); groundMDL.LoadMesh(cyber3D.device,"BackGround\\",stageFile[stage]);
				ground2MDL.Dispose();ground2MDL.LoadMesh(cyber3D.device,"BackGround\\",stage2File[stage]);
				heroCHA.SetAnimation(0,48,1.0f,true);
				heroCHA.move.Z=hero.rotate=0;
				hero.state=State.STAND;
				hero.attack=-1;
				if(knightCHA!=null)
					foreach(CyberLibrary.Character cha in knightCHA)  cha.Dispose();
				// Stage 4 allocates one extra slot at index enemy for the type-5 enemy. The copy
				// loop below stops at enemy-1, so that slot keeps its own model.
				int enemy=enemyNum[stage];//敵の数
				if(stage==4)//黒騎士二名
				{
					knightCHA=new CyberLibrary.Character[enemy+1];
					knightCHA[enemy]=new CyberLibrary.Character();
					knightCHA[enemy].type=5;
					knightCHA[enemy].LoadC3DFile(cyber3D.device,"Black\\","Black.c3d");
				}
				else
					knightCHA=new CyberLibrary.Character[enemy];
				// Only slot 0 loads its model from disk. The remaining regular slots copy it, so
				// every regular enemy in a stage shares one type.
				knightCHA[0]=new CyberLibrary.Character();
				knightCHA[0].type=stage;
				knightCHA[0].LoadC3DFile(cyber3D.device,enemyFile[stage]+"\\",enemyFile[stage]+".c3d");
				for(int i=1;i<enemy;i++) { knightCHA[i]=new CyberLibrary.Character(); knightCHA[i].Copy(knightCHA[0]); }
				foreach(CyberLibrary.Character cha in knightCHA)
				{
					cha.SetAnimation(0,48,1.0f,true);
					cha.rotate.Y=(float)rnd.NextDouble()*360.0f;
					// Speed and energy grow with hero.level and type. For example, at level 3 with
					// type 1, energy = 50 + Next(25), which gives 50 to 74.
					cha.move.Z=enemySpeed[cha.type]+(float)(rnd.NextDouble()*(hero.level+cha.type+1)*5.0);
					cha.energy=enemyEnergy[cha.type]+rnd.Next((hero.level+cha.type+1)*5);
					// Chase radius: a one-in-three chance of 1500 units, otherwise 500.
					cha.distance=(rnd.Next(3)==0?1500:500);
					// A random start frame within the 0-48 loop keeps enemies from walking in
					// step.
					cha.frame=(float)rnd.NextDouble()*48;
					do
					{
						// A difference of two Next(5000) values gives X and Z in -4999..4999. The
						// loop retries until a ray cast straight down from the spot hits the
						// ground mesh.
						int x=rnd.Next(5000)-rnd.Next(5000);
						int z=rnd.Next(5000)-rnd.Next(5000);
						cha.transform=Matrix.RotationY(Geometry.DegreeToRadian(cha.rotate.Y))*Matrix.Translation(x,200,z);
					}while(groundMDL.mesh.Intersect(cha.GetPos(),new Vector3(0,-1,0),out inter)==false);
				}
				count=0;
				// Parks every item far from the play area. The pickup checks below treat this as
				// "not on the map".
				ringMDL.transform.Translate(10000,10000,10000);
				swordMDL.transform.Translate(10000,10000,10000);
				armorMDL.transform.Translate(10000,10000,10000);
				drugMDL.transform.Translate(10000,10000,10000);
			}
			// With 60 added per unit of frameTime, count passes 120 after 2 units of frameTime,
			// and then the main screen starts.
			count+=timer.frameTime*60.0f;
			if(count>120.0f) ChangeScreen(MAIN_SCREEN);
			//描画
			cyber3D.BeginScene();
				// Centres the name by assuming 24 pixels per character. A 7-character name starts
				// at (640-168)/2 = 236.
				font.DrawText(null,stageName[stage],new Rectangle((640-24*stageName[stage].Length)/2,228,500,270),DrawTextFormat.Left,Color.White);
			cyber3D.EndScene();
		}
		//メインスクリーン==================================================
		private void MainScreen()
		{
			float size,rotate,rotateF,rotateB,rotate2;
			Vector3 v1,v2,v3,v4,heroPos;
			Matrix attackPos;
			Microsoft.DirectX.Direct3D.IntersectInformation inter;
			float sx,sy,sz,distance;
			//変数初期化
			if(IsScreenChanged()){ count=10; }//絵を出している間の変数の初期化用
			// The setup above set count to 10, and each kill adds 1 below, so the first healing
			// item drops on the 5th kill (10 to 15). After that, one drops every 15 kills.
			heroPos=heroCHA.GetPos();
			foreach(CyberLibrary.Character cha in knightCHA)
			{
				// Defeated enemies (energy 0 or less) are skipped entirely: no AI, no collision
				// and no drawing.
				if(cha.energy>0)
				{
					v4=cha.GetPos();
					sx=heroPos.X-v4.X;
					sy=heroPos.Y-v4.Y;
					sz=heroPos.Z-v4.Z;
					distance=(float)System.Math.Sqrt(sx*sx+sy*sy+sz*sz);
					// rotate2 is the heading from this enemy to the hero, in degrees; rotate is
					// the same heading in radians, used for knockback.
					rotate2=CyberLibrary.CyberExtension.GetDirDegree(v4,heroPos);
					rotate=Geometry.DegreeToRadian(rotate2);
					if(distance<cha.distance)//追いかける
					{
						// Picks the turn direction from the angle difference, wrapped by +360 and
						// %360. For example, facing 100 with the target at 40 gives 420%360 = 60,
						// which is below 180, so the enemy turns toward smaller angles.
						if((((int)(cha.rotate.Y-rotate2+360.0f)%360)<180))
						{
							cha.rotate.Y-=enemyRotate[cha.type]*timer.frameTime;
						}
						else
						{
							cha.rotate.Y+=enemyRotate[cha.type]*timer.frameTime;
						}
					}
					// Body contact within 100 units: hero and enemy are pushed 100 units in
					// opposite directions along rotate. The hero is immune while the thunder
					// attack plays, and the shield blocks damage but not the push.
					if(hero.state!=State.THUNDER&&distance<100)//主人公が攻撃を受けたとき
					{
						heroPos.X+=(float)(Math.Sin(rotate)*-100);
						heroPos.Z+=(float)(Math.Cos(rotate)*-100);
						v4.X+=(float)(Math.Sin(rotate)*100.0f);
						v4.Z+=(float)(Math.Cos(rotate)*100.0f);
						if(hero.state!=State.SHIELD)
						{
							sound.Play(heroWAV,false);
							// Damage is enemyStrength × guard × 0.5, truncated. Strength 20 with
							// guard 0.5 costs 5 energy. Any hit cancels the hero's current action.
							heroCHA.energy-=(int)(enemyStrength[cha.type]*hero.guard*0.5f);
							if(heroCHA.energy<=0)
							{
								heroCHA.energy=0;
								sound.Play(hero2WAV,false);
								ChangeScreen(GAME_OVER_SCREEN);
							}
							heroCHA.SetAnimation(0,48,1.0f,true);
							hero.state=State.STAND;
							hero.attack=-1;
						}
					}
					rotateF=Geometry.DegreeToRadian(cha.rotate.Y);
					// The enemy's strike point: 150 units along its local -Z (its forward) and 60
					// up, placed at its current position.
					attackPos=Matrix.Translation(0,60,-150)*Matrix.RotationY(rotateF)*Matrix.Translation(v4);
					// The enemy's swing only hurts during frames 59-61 of its 48-75 attack
					// animation, and only if the hero is within 200 units of the strike point.
					if(hero.state!=State.THUNDER&&cha.frame>=59&&cha.frame<=61)//敵が攻撃受けたとき
					{
						sx=attackPos.M41-heroPos.X;
						sy=attackPos.M42-heroPos.Y;
						sz=attackPos.M43-heroPos.Z;
						distance=(float)Math.Sqrt(sx*sx+sy*sy+sz*sz);
						if(distance<200)
						{
							heroPos.X-=(float)(Math.Sin(rotateF)*100.0f);
							heroPos.Z-=(float)(Math.Cos(rotateF)*100.0f);
							if(hero.state!=State.SHIELD)
							{
								sound.Play(heroWAV,false);
								heroCHA.energy-=(int)(enemyStrength[cha.type]*hero.guard*0.5f);
								if(heroCHA.energy<=0) 
								{
									heroCHA.energy=0;
									sound.Play(hero2WAV,false);
									ChangeScreen(GAME_OVER_SCREEN);
								}
								heroCHA.SetAnimation(0,48,1.0f,true);
								hero.state=State.STAND;
								hero.attack=-1;
							}
						}
					}
					// In the walk loop (frame ≤ 48), each frame has a 1-in-150 chance to start the
					// one-shot attack animation. When that animation reaches 75, the enemy returns
					// to walking.
					if(random.Next(150)==0&&cha.frame<=48)//攻撃の選択
						cha.SetAnimation(48,75,1.0f,false);
					else if(cha.frame>=75)
						cha.SetAnimation(0,48,1.0f,true);
					//敵攻撃処理
					attackPos=Matrix.Translation(0,60,-150)*Matrix.RotationY(Geometry.DegreeToRadian(heroCHA.rotate.Y))*Matrix.Translation(heroPos);
					// hit marks a thunder strike: it is true while the hero's animation is in
					// frames 255-259 and the thunder model lies within a 400×400 X/Z box centred
					// on the enemy.
					bool hit=false;		
					v2=thunderMDL.GetPos();
					if(heroCHA.frame>=255&&heroCHA.frame<260&&v2.X-v4.X>-200&&v2.X-v4.X<200&&v2.Z-v4.Z>-200&&v2.Z-v4.Z<200)
						hit=true;
					// Sword damage applies only in these five hero animation windows. A window is
					// checked every game frame, so one swing can damage an enemy on several
					// consecutive frames.
					if(hit||
					   (heroCHA.frame>=57&&heroCHA.frame<=59)||
					   (heroCHA.frame>=85&&heroCHA.frame<=87)||
					   (heroCHA.frame>=123&&heroCHA.frame<=125)||
					   (heroCHA.frame>=147&&heroCHA.frame<=149)||
					   (heroCHA.frame>=183&&heroCHA.frame<=185))
					{
						sx=attackPos.M41-v4.X;
						sy=attackPos.M42-v4.Y;
						sz=attackPos.M43-v4.Z;
						distance=(float)Math.Sqrt(sx*sx+sy*sy+sz*sz);
						// Thunder ignores the 200-unit range check against the hero's strike
						// point.
						if(hit||distance<200)
						{
							// Knockback on the enemy goes into v4, and it only takes effect if the
							// AI move below succeeds and writes v4 back to the transform.
							v4.X+=(float)(Math.Sin(rotate)*100.0f);
							v4.Z+=(float)(Math.Cos(rotate)*100.0f);
							cha.move.Z+=1;
							// Thunder deals 3× strength. The sword windows deal 1.0× to 1.4×
							// strength, rising with the combo step. Because the frame ranges do
							// not overlap, each frame uses at most one sword rate.
							if(hit) cha.energy-=hero.strength*3;
							if(heroCHA.frame>=57&&heroCHA.frame<=59)   { sound.Play(cutWAV,false);   cha.energy-=hero.strength; }
							else if(heroCHA.frame>=85&&heroCHA.frame<=87)   { sound.Play(cut2WAV,false);  cha.energy-=(int)(hero.strength*1.1); }
							else if(heroCHA.frame>=123&&heroCHA.frame<=125) { sound.Play(cutWAV,false);   cha.energy-=(int)(hero.strength*1.2); }
							else if(heroCHA.frame>=147&&heroCHA.frame<=149) { sound.Play(cut2WAV,false);  cha.energy-=(int)(hero.strength*1.3); }
							else if(heroCHA.frame>=183&&heroCHA.frame<=185) { sound.Play(cutWAV,false);   cha.energy-=(int)(hero.strength*1.4); }
							// A kill gives (type+1)×20 plus a random bonus below that, so 20-39
							// for type 0. Killing type 5 ends the game. At most one level is
							// gained per kill.
							if(cha.energy<=0)
							{
								hero.experience+=(cha.type+1)*20+random.Next((cha.type+1)*20);
								if(cha.type==5)
								{
									sound.Play(bossWAV,false);
									ChangeScreen(GAME_CLEAR_SCREEN);
								}
								else if(hero.experience>=levelUp[hero.level])
								{
									sound.Play(levelUpWAV,false);
									hero.level++;
									// A level-up raises max energy by 10-19 (capped at 610),
									// strength by 0 or 1, and lowers guard by up to 0.01 (floored
									// at 0.1).
									heroCHA.maxEnergy+=10+random.Next(10);
									if(heroCHA.maxEnergy>610) heroCHA.maxEnergy=610;
									hero.strength+=random.Next(2);
									hero.guard-=((float)random.NextDouble()*0.01f);
									if(hero.guard<0.1f) hero.guard=0.1f;
								}
								else
									sound.Play(enemyWAV,false);
								// count rises by whole steps from whole numbers, so the exact
								// comparison with 15 holds. Each item has a single model, so a new
								// drop moves that item from wherever it lay.
								count+=1.0f;
								if(count==15)
								{
									count=0;
									drugMDL.transform=cha.transform;
								}
								else if(random.Next(8)==0)
								{
									ringMDL.transform=cha.transform;
								}
								else if(random.Next(20)==0)
								{
									swordMDL.transform=cha.transform;
								}
								else if(random.Next(20)==0)
								{
									armorMDL.transform=cha.transform;
								}
							}
						}
					}
					//敵のAI
					cha.rotate.Y+=(random.Next(1000)>=990?(float)((random.NextDouble()-random.NextDouble())*10):0);//ランダムに回転
					// Keeps the yaw in [0,360). A random nudge happens on about 1% of frames and
					// is within ±10 degrees.
					if(cha.rotate.Y<0) cha.rotate.Y+=360;
					if(cha.rotate.Y>=360) cha.rotate.Y-=360;
					// Three ground probes, each 50 units up: two at ±30 degrees off the facing,
					// 100 units out (on the side of travel, following the sign of move.Z), and one
					// at this frame's step. Moving only when all three rays hit keeps the enemy
					// away from mesh edges.
					rotateF=Geometry.DegreeToRadian(cha.rotate.Y-30.0f);
					rotateB=Geometry.DegreeToRadian(cha.rotate.Y+30.0f);
					rotate2=Geometry.DegreeToRadian(cha.rotate.Y);
					size=cha.move.Z>0?100:-100;
					v1.X=v4.X+(float)(Math.Sin(rotateF)*size);
					v1.Y=v4.Y+50.0f;
					v1.Z=v4.Z+(float)(Math.Cos(rotateF)*size);
					v2.X=v4.X+(float)(Math.Sin(rotateB)*size);
					v2.Y=v4.Y+50.0f;
					v2.Z=v4.Z+(float)(Math.Cos(rotateB)*size);
					v3.X=v4.X+(float)(Math.Sin(rotate2)*cha.move.Z*timer.frameTime);
					v3.Y=v4.Y+50.0f;
					v3.Z=v4.Z+(float)(Math.Cos(rotate2)*cha.move.Z*timer.frameTime);
					inter=new Microsoft.DirectX.Direct3D.IntersectInformation();
					if(groundMDL.mesh.Intersect(v1,new Vector3(0,-1,0),out inter)&&
					   groundMDL.mesh.Intersect(v2,new Vector3(0,-1,0),out inter)&&
					   groundMDL.mesh.Intersect(v3,new Vector3(0,-1,0),out inter))
					{
						v4.X=v3.X;
						// inter holds the last ray, the one from v3, so this sets Y to 10 units
						// above the ground under the new spot: (v4.Y+50) + 10 - distance to
						// ground.
						v4.Y=v3.Y+10-inter.Dist;
						v4.Z=v3.Z;
						cha.transform=Matrix.RotationY(rotate2)*Matrix.Translation(v4);
					}
					else
					{
						// When blocked, the enemy turns away by 90-269 degrees and stays put this
						// frame. The wrap above brings the yaw back into range next frame.
						cha.rotate.Y+=(random.Next(180)+90);
					}
				}	
			}
			// All seven keys are polled every frame so PUSH and RELEASE edges are detected even
			// for keys unused in the current state.
			input.GetInputState(Key.UpArrow   ,ref keyUp);
			input.GetInputState(Key.DownArrow ,ref keyDown); 
			input.GetInputState(Key.RightArrow,ref keyRight); 
			input.GetInputState(Key.LeftArrow ,ref keyLeft);
			input.GetInputState(Key.Z,ref keyZ);
			input.GetInputState(Key.X,ref keyX);
			input.GetInputState(Key.C,ref keyC);
			// Up walks forward at -500 and Down walks back at 300, in units per unit of frameTime.
			if(keyUp==KEY_PUSH   || keyUp==KEY_ON)   heroCHA.move.Z=-500;
			else if(heroCHA.frame<48 && keyDown==KEY_PUSH || keyDown==KEY_ON)   heroCHA.move.Z=300;
			else                                                           heroCHA.move.Z=0;
			// Turning is locked while the sword or thunder animation plays.
			if(hero.state==State.SWORD || hero.state==State.THUNDER)					               hero.rotate=0;
			else if(keyLeft ==KEY_PUSH || keyLeft ==KEY_ON)  hero.rotate=-180;
			else if(keyRight==KEY_PUSH || keyRight==KEY_ON)  hero.rotate= 180;
			else                                                                   hero.rotate=0;
			// The first Z press (attack -1 to 0) starts the 48-200 sword animation. Later presses
			// during it only raise attack, up to 4, which extends the combo to a later end frame
			// in attackAction.
			if(heroCHA.frame<=200 && keyZ==KEY_PUSH)
			{
				hero.attack++;
				if(hero.attack==0)
				{
					heroCHA.SetAnimation(48,200,1.0f,false);
					hero.state=State.SWORD;
				}
				else if(hero.attack>4)
				{
					hero.attack=4;
				}
			}
			else  if(hero.state!=State.THUNDER && hero.ring>0 && heroCHA.frame<=48 && keyX==KEY_PUSH)
			{
				// Thunder uses one ring and is only allowed while standing or walking (frame ≤
				// 48). The bolt is placed 200 units in front of the hero, the same forward
				// direction as Up.
				hero.ring--;
				heroCHA.SetAnimation(220,280,1.0f,false);
				hero.state=State.THUNDER;
				rotate=Geometry.DegreeToRadian(heroCHA.rotate.Y);
				v2.X=heroPos.X-(float)(Math.Sin(rotate)*200);
				v2.Y=heroPos.Y;
				v2.Z=heroPos.Z-(float)(Math.Cos(rotate)*200);
				thunderMDL.transform.Translate(v2.X,v2.Y,v2.Z);
				sound.Play(thunderWAV,false);
			}
			// Pressing C raises the shield (frames 200-210) and cancels any combo. Releasing C
			// plays the lowering frames 210-220, and SHIELD ends when frame 220 is reached.
			if(heroCHA.frame<=105 && keyC==KEY_PUSH)
			{
				heroCHA.SetAnimation(200,210,1.0f,false);//上
				hero.state=State.SHIELD;
				hero.attack=-1;
			}
			else if(hero.state==State.SHIELD && keyC==KEY_RELEASE)
			{
				heroCHA.SetAnimation(210,220,1.0f,false);//下
			}
			switch(hero.state)
			{
				case State.SWORD:
					// A sword combo lunges forward at 200 no matter what arrow keys are held. The
					// state ends when the animation reaches the combo's end frame.
					heroCHA.move.Z=-200;
					if(heroCHA.frame>=attackAction[hero.attack])
					{
						heroCHA.SetAnimation(0,48,1.0f,true);
						hero.state=State.STAND;
						hero.attack=-1;
					}
					break;
				case State.SHIELD:
					heroCHA.move.Z=0;
					if(heroCHA.frame>=220)
					{
						heroCHA.SetAnimation(0,48,1.0f,true);
						hero.state=State.STAND;
					}
					break;
				case State.THUNDER:
					if(heroCHA.frame>=280)
					{
						heroCHA.SetAnimation(0,48,1.0f,true);
						hero.state=State.STAND;
					}
					break;
				case State.STAND:    break;
				case State.FORWARD:  break;
				case State.BACKWARD: break;
			}
			// The heading is wrapped to [0,360) after the turn. The hero then uses the same
			// three-ray ground probe as the enemies.
			heroCHA.rotate.Y+=hero.rotate*timer.frameTime;
			if(heroCHA.rotate.Y<0) heroCHA.rotate.Y+=360;
			if(heroCHA.rotate.Y>=360) heroCHA.rotate.Y-=360;
			rotateF=Geometry.DegreeToRadian(heroCHA.rotate.Y-30.0f);
			rotateB=Geometry.DegreeToRadian(heroCHA.rotate.Y+30.0f);
			rotate2=Geometry.DegreeToRadian(heroCHA.rotate.Y);
			size=heroCHA.move.Z>0?100:-100;
			v1.X=heroPos.X+(float)(Math.Sin(rotateF)*size);
			v1.Y=heroPos.Y+50.0f;
			v1.Z=heroPos.Z+(float)(Math.Cos(rotateF)*size);
			v2.X=heroPos.X+(float)(Math.Sin(rotateB)*size);
			v2.Y=heroPos.Y+50.0f;
			v2.Z=heroPos.Z+(float)(Math.Cos(rotateB)*size);
			v3.X=heroPos.X+(float)(Math.Sin(rotate2)*heroCHA.move.Z*timer.frameTime);
			v3.Y=heroPos.Y+50.0f;
			v3.Z=heroPos.Z+(float)(Math.Cos(rotate2)*heroCHA.move.Z*timer.frameTime);
			inter=new Microsoft.DirectX.Direct3D.IntersectInformation();
			if(groundMDL.mesh.Intersect(v1,new Vector3(0,-1,0),out inter)&&
				groundMDL.mesh.Intersect(v2,new Vector3(0,-1,0),out inter)&&
				groundMDL.mesh.Intersect(v3,new Vector3(0,-1,0),out inter))
			{
				heroPos.X=v3.X;
				heroPos.Y=v3.Y+10-inter.Dist;
				heroPos.Z=v3.Z;
				heroCHA.transform=Matrix.RotationY(rotate2)*Matrix.Translation(heroPos);
			}
			else
			{
				// When blocked, heroPos is re-read from the transform, so knockback added to
				// heroPos earlier this frame does not carry into the steps below.
				heroPos=heroCHA.GetPos();
				// Tries offsets that alternate sides and widen: 15, -30, 45, -60, ... 165, -180.
				// The first direction whose three probes all land on ground is used. The facing
				// itself is not changed.
				for(int i=15;i<180;i=i>0?-i-15:-i+15)
				{
					rotateF=Geometry.DegreeToRadian(heroCHA.rotate.Y-30.0f+i);
					rotateB=Geometry.DegreeToRadian(heroCHA.rotate.Y+30.0f+i);
					rotate2=Geometry.DegreeToRadian(heroCHA.rotate.Y+i);
					v1.X=heroPos.X+(float)(Math.Sin(rotateF)*size);
					v1.Y=heroPos.Y+50.0f;
					v1.Z=heroPos.Z+(float)(Math.Cos(rotateF)*size);
					v2.X=heroPos.X+(float)(Math.Sin(rotateB)*size);
					v2.Y=heroPos.Y+50.0f;
					v2.Z=heroPos.Z+(float)(Math.Cos(rotateB)*size);
					v3.X=heroPos.X+(float)(Math.Sin(rotate2)*heroCHA.move.Z*timer.frameTime);
					v3.Y=heroPos.Y+50.0f;
					v3.Z=heroPos.Z+(float)(Math.Cos(rotate2)*heroCHA.move.Z*timer.frameTime);
					if(groundMDL.mesh.Intersect(v1,new Vector3(0,-1,0),out inter)&&
						groundMDL.mesh.Intersect(v2,new Vector3(0,-1,0),out inter)&&
						groundMDL.mesh.Intersect(v3,new Vector3(0,-1,0),out inter))
					{
						heroPos.X=v3.X;
						heroPos.Y=v3.Y+10-inter.Dist;
						heroPos.Z=v3.Z;
						heroCHA.transform=Matrix.RotationY(Geometry.DegreeToRadian(heroCHA.rotate.Y))*Matrix.Translation(heroPos);
						break;
					}
				}
			}
			v1=ringMDL.GetPos();
			// An item is picked up when the hero is within 100 units on both X and Z. It is then
			// parked far away again.
			if(v1.X-heroPos.X>-100&&v1.X-heroPos.X<100&&v1.Z-heroPos.Z>-100&&v1.Z-heroPos.Z<100)
			{
				sound.Play(getWAV,false);
				ringMDL.transform.Translate(10000,10000,10000);
				// Rings are capped at 99 to match the two-digit counter in the HUD.
				if(hero.ring<99) hero.ring++;
			}
			v1=swordMDL.GetPos();
			if(v1.X-heroPos.X>-100&&v1.X-heroPos.X<100&&v1.Z-heroPos.Z>-100&&v1.Z-heroPos.Z<100)
			{
				sound.Play(getWAV,false);
				swordMDL.transform.Translate(10000,10000,10000);
				hero.strength++;
			}
			v1=armorMDL.GetPos();
			if(v1.X-heroPos.X>-100&&v1.X-heroPos.X<100&&v1.Z-heroPos.Z>-100&&v1.Z-heroPos.Z<100)
			{
				sound.Play(getWAV,false);
				armorMDL.transform.Translate(10000,10000,10000);
				// Armor lowers guard by up to 0.01, floored at 0.1, the same as a level-up.
				hero.guard-=((float)random.NextDouble()*0.01f);
				if(hero.guard<0.1f) hero.guard=0.1f;
			}
			v1=drugMDL.GetPos();
			if(v1.X-heroPos.X>-100&&v1.X-heroPos.X<100&&v1.Z-heroPos.Z>-100&&v1.Z-heroPos.Z<100)
			{
				sound.Play(getWAV,false);
				drugMDL.transform.Translate(10000,10000,10000);
				heroCHA.energy=heroCHA.maxEnergy;
			}
			//描画
			cyber3D.BeginScene(bgColor[stage]);
				// Stages 0 and 2 use a fixed-offset camera at (+500, +250, -500) from the hero.
				// The other stages use a chase camera 300 up and 500 behind along the hero's
				// facing. Either way, v1 ends up holding the camera position, which the thunder
				// drawing uses.
				switch(stage)
				{
					case 0:
					case 2:	v1.X=heroPos.X+500.0f; v1.Y=250.0f+heroPos.Y; v1.Z=heroPos.Z-500.0f;
							cyber3D.SetCamera(v1,new Vector3(heroPos.X,50+heroPos.Y,heroPos.Z));
							break;
					case 1:
					case 3:	
					case 4:	
							Matrix m2=Matrix.Translation(0,300,500)*Matrix.RotationY(Geometry.DegreeToRadian(heroCHA.rotate.Y))*Matrix.Translation(heroPos);
							v1.X=m2.M41;    v1.Y=m2.M42;    v1.Z=m2.M43;
							cyber3D.SetCamera(v1,new Vector3(heroPos.X,50+heroPos.Y,heroPos.Z));
							break;
				}
				groundMDL.Draw(cyber3D.device);
				ground2MDL.Draw(cyber3D.device);
				// Items spin 1 degree per drawn frame, so their spin rate follows the frame rate.
				ringMDL.transform=Matrix.RotationY(Geometry.DegreeToRadian(1.0f))*ringMDL.transform;
				ringMDL.Draw(cyber3D.device);
				swordMDL.transform=Matrix.RotationY(Geometry.DegreeToRadian(1.0f))*swordMDL.transform;
				swordMDL.Draw(cyber3D.device);
				armorMDL.transform=Matrix.RotationY(Geometry.DegreeToRadian(1.0f))*armorMDL.transform;
				armorMDL.Draw(cyber3D.device);
				drugMDL.transform=Matrix.RotationY(Geometry.DegreeToRadian(1.0f))*drugMDL.transform;
				drugMDL.Draw(cyber3D.device);
				foreach(CyberLibrary.Character cha in knightCHA)
				{
					v4=cha.GetPos();
					sx=v4.X-heroPos.X;
					sy=v4.Y-heroPos.Y;
					sz=v4.Z-heroPos.Z;
					// Only living enemies within 1500 units are drawn. Because Draw takes
					// frameTime, far enemies may also not advance their animation.
					if(cha.energy>0 && Math.Sqrt(sx*sx+sy*sy+sz*sz)<1500)
						cha.Draw(cyber3D.device,timer.frameTime);
				}
				heroCHA.Draw(cyber3D.device,timer.frameTime);
				// The bolt is shown from animation frame 250 on. It is turned about Y toward the
				// camera using the X/Z direction from the camera (v1) to the bolt.
				if(heroCHA.frame>=250)
				{
					v2=Vector3.Subtract(thunderMDL.GetPos(),v1);
					if(v2.X>0) rotate=(float)-Math.Atan(v2.Z/v2.X)+Geometry.DegreeToRadian(90);
					else       rotate=(float)-Math.Atan(v2.Z/v2.X)-Geometry.DegreeToRadian(90);
					thunderMDL.transform = Matrix.RotationY(rotate)*Matrix.Translation(thunderMDL.GetPos());
					thunderMDL.Draw(cyber3D.device);
				}
				sprite.Begin(SpriteFlags.None);
					// The bar is drawn in pixels equal to energy, and the grey part (maxEnergy -
					// energy) starts right after it.
					sprite.Draw(energyTEX, new Rectangle(0,0,heroCHA.energy,16),            new Vector3(0,0,0), new Vector3(15,15,0), Color.White);
					sprite.Draw(energy2TEX,new Rectangle(0,0,heroCHA.maxEnergy-heroCHA.energy,16),new Vector3(0,0,0),new Vector3(15+heroCHA.energy,15,0),Color.White);
					sprite.Draw(ringTEX,   new Rectangle(0,0,36,48),                        new Vector3(0,0,0), new Vector3(cyber3D.device.Viewport.Width-80     ,2,0),Color.White);
					// Ring count as two 12-pixel glyphs cut from the number strip. For example, 37
					// uses source x = 36 for the 3 and x = 84 for the 7.
					sprite.Draw(numberTEX, new Rectangle((hero.ring/10)*12,0,12,16),        new Vector3(0,0,0), new 
						Vector3(cyber3D.device.Viewport.Width-35,25,0),Color.White);
					sprite.Draw(numberTEX, new Rectangle((hero.ring%10)*12,0,12,16),        new Vector3(0,0,0), new
						Vector3(cyber3D.device.Viewport.Width-35+12,25,0),Color.White);
				sprite.End();
			cyber3D.EndScene();
			// Moving past ±6000 on an axis leaves the stage. Entering a higher stage uses startPos
			// for that stage, while going back uses fixed positions near the matching exit. The
			// name screen then reloads the stage.
			switch(stage)
			{
				case 0:
					if(heroPos.Z<-6000)     { stage=1; heroCHA.rotate.Y=startPos[1,0];
						heroCHA.transform=Matrix.Translation(startPos[1,1],startPos[1,2],startPos[1,3]); ChangeScreen(NAME_SCREEN); }
					break;
				case 1:							  
					if(heroPos.X>6000)      { stage=0; heroCHA.rotate.Y=180;
						heroCHA.transform=Matrix.Translation(-3300,200,-5500); ChangeScreen(NAME_SCREEN); }
					else if(heroPos.Z<-6000){ stage=2; heroCHA.rotate.Y=startPos[2,0];
						heroCHA.transform=Matrix.Translation(startPos[2,1],startPos[2,2],startPos[2,3]); ChangeScreen(NAME_SCREEN); }
								  break;
				case 2:			  
					if(heroPos.Z<-6000)     { stage=1; heroCHA.rotate.Y=180;
						heroCHA.transform=Matrix.Translation(4500,200,-5500); ChangeScreen(NAME_SCREEN);}
					else if(heroPos.Z>6000) { stage=3; heroCHA.rotate.Y=startPos[3,0];
						heroCHA.transform=Matrix.Translation(startPos[3,1],startPos[3,2],startPos[3,3]); ChangeScreen(NAME_SCREEN); }
					break;
				case 3:							  
					if(heroPos.X>6000)      { stage=2; heroCHA.rotate.Y=0;
						heroCHA.transform=Matrix.Translation(0,200,5500); ChangeScreen(NAME_SCREEN); }
					else if(heroPos.X<-6000){ stage=4; heroCHA.rotate.Y=startPos[4,0];
						heroCHA.transform=Matrix.Translation(startPos[4,1],startPos[4,2],startPos[4,3]); ChangeScreen(NAME_SCREEN); }
					break;
				case 4:						
					if(heroPos.X>6000)      { stage=3; heroCHA.rotate.Y=270;
						heroCHA.transform=Matrix.Translation(-5500,1200,0); ChangeScreen(NAME_SCREEN); }
					break;
			}
		}
		//ゲームオーバー画面================================================
		private void GameOverScreen()
		{
			//変数初期化
			if(IsScreenChanged())
			{
				// Music plays once, and the frozen hero tips forward 30 degrees per unit of
				// frameTime until lying flat at 90.
				audio.LoadPlayAudio("Audio\\GameOver.mp3",false);
				count=0;
				heroCHA.SetAnimation(0,0,0,false);
			}
			// Z only returns to the title after 3 units of frameTime, so a key still held from
			// play does not skip this screen.
			count+=timer.frameTime;
			input.GetInputState(Key.Z,ref keyZ);
			if(count>3.0f && keyZ==KEY_PUSH)  ChangeScreen(TITLE_SCREEN);
			Vector3 heroPos=heroCHA.GetPos();
			heroCHA.rotate.X+=timer.frameTime*30;
			if(heroCHA.rotate.X>90) heroCHA.rotate.X=90;
			// The fall rotation is applied before the yaw and position, so the hero tips over
			// around its own feet in its facing direction.
			heroCHA.transform=Matrix.RotationX(Geometry.DegreeToRadian(heroCHA.rotate.X))*Matrix.RotationY(Geometry.DegreeToRadian(heroCHA.rotate.Y))*Matrix.Translation(heroPos);
			//描画
			cyber3D.BeginScene(bgColor[stage]);
			groundMDL.Draw(cyber3D.device);
			ground2MDL.Draw(cyber3D.device);
			heroCHA.Draw(cyber3D.device,timer.frameTime);
			foreach(CyberLibrary.Character cha in knightCHA)
			{
				Vector3 v4=cha.GetPos();
				float sx=v4.X-heroPos.X;
				float sy=v4.Y-heroPos.Y;
				float sz=v4.Z-heroPos.Z;
				if(cha.energy>0 && Math.Sqrt(sx*sx+sy*sy+sz*sz)<1500)
					cha.Draw(cyber3D.device,timer.frameTime);
			}
			sprite.Begin(SpriteFlags.None);
			sprite.Draw(energyTEX,new Rectangle(0,0,heroCHA.energy,16),new Vector3(0,0,0),new Vector3(15,15,0),Color.White);
			sprite.Draw(energy2TEX,new Rectangle(0,0,heroCHA.maxEnergy-heroCHA.energy,16),new Vector3(0,0,0),new Vector3(15+heroCHA.energy,15,0),Color.White);
			sprite.End();
			cyber3D.EndScene();
		}
		//ゲームクリア画面==================================================
		private void GameClearScreen()
		{
			//変数初期化
			if(IsScreenChanged())
			{
				// Ending music plays once. Z is accepted only after 5 units of frameTime.
				audio.LoadPlayAudio("Audio\\Ending.mp3",false);
				count=0;
			}
			count+=timer.frameTime;
			input.GetInputState(Key.Z,ref keyZ);
			if(count>5.0f && keyZ==KEY_PUSH)  ChangeScreen(TITLE_SCREEN);
			//描画
			cyber3D.BeginScene();
			sprite.Begin(SpriteFlags.None);
				// Centres the 224×45 end image in the viewport.
				sprite.Draw2D(theEndTEX,new Point(0,0),0,new Point((cyber3D.device.Viewport.Width-224)/2,(cyber3D.device.Viewport.Height-45)/2),Color.White);
			sprite.End();
			cyber3D.EndScene();
		}
	}
}
