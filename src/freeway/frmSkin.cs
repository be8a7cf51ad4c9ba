using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AxShockwaveFlashObjects;
using Timer = System.Windows.Forms.Timer;

namespace FreewayUltra
{
	public class frmSkin : Form
	{
		private const int LIBFN_NORMAL = 0;

		private const int LIBFN_PLAYLIST = 1;

		private const int LIBST_ARTIST = 2;

		private const int LIBST_ALBUM = 3;

		private const int LIBST_SONG = 1;

		private AxShockwaveFlash flashCtl;

		public ArrayList skinInfo;

		private Graphics picOff;

		private Graphics picDown;

		private Graphics picOn;

		public Graphics picBg;

		public PictureBox[] picBox;

		private Graphics _picOff;

		private Graphics _picDown;

		private Graphics _picOn;

		private Graphics _picBg;

		private int tWidth;

		private int tHeight;

		public frmSkin owner;

		private Marquee marquee;

		private ObjectInfo btnProgressBar;

		private int menuStart;

		public Menu menu;

		public string fnPlaylist;

		public EventHandler clickHandler;

		private string formName;

		public string picturePath;

		private string curPath;

		private int pbl;

		private int pbt;

		private int pbw;

		private int pbh;

		public static int wWidth;

		public static int wHeight;

		public static char[] keys1;

		public static char[] keys2;

		public static int plsIndex;

		public static int videoWindow;

		public static string[] handlerArgs;

		public static StreamWriter SWMplayer;

		public static Library library;

		private Timer timer1;

		private Timer timer3;

		public ObjectInfo[] lastClick = new ObjectInfo[100];

		private int iLastMM = -1;

		private bool[] hdcs = new bool[10];

		public static double xMult = 1.0;

		public static double yMult = 1.0;

		public static bool isLibraryFree = true;

		public static int major = 0;

		public static int minor = 7;

		public static int build = 219;

		public static string versionString = "Alpha 2";

		public static int volume = 96;

		public static bool isFlash = false;

		public static bool videoFS = false;

		public static int topWindow = 0;

		public static bool shuffled = false;

		public static bool isVideo = false;

		public static bool readyToPlay = false;

		public static bool isPlaying = false;

		public static int[] content = new int[4];

		public static int bytes = 0;

		public static int GPSWindow = 0;

		public static double curLength = 1.0;

		public static double elapsed = 0.0;

		public static double lastElapsed = 0.0;

		public static frmSkin[] forms = new frmSkin[100];

		public static Process pMplayer = new Process();

		public static string[] formNames = new string[100];

		public static string[] settings = new string[100];

		public static bool usingFlash = true;

		public static string curFile = "";

		public static string curArtist = "";

		public static string curTitle = "";

		public static string curAlbum = "";

		public static string oskEntry = "";

		public static string lockPassword = "";

		public static int curPlays = 0;

		public static int curIndex = -1;

		private bool activateAlbum = false;

		private bool spawn = true;

		public bool disposeOnClick = true;

		private bool shifted = true;

		private bool capsLock = false;

		private ArrayList unShuffledPlayList = new ArrayList();

		private Timer tmrRepaint;

		private int volDirection = 0;

		private int numPicBoxes = 0;

		private IContainer components = null;

		public frmSkin(string formName)
		{
			this.formName = formName;
			InitializeComponent();
		}

		private void OutputDataReceived(object o, DataReceivedEventArgs d)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new DataReceivedEventHandler(OutputDataReceived), o, d);
				return;
			}
			string text = d.Data;
			if (text == null)
			{
				return;
			}
			if (text.StartsWith("EOF code: 1"))
			{
				elapsed = curLength + 1.0;
			}
			else if (text.Contains("MPEG Stream reached EOF"))
			{
				readyToPlay = true;
				isPlaying = true;
				elapsed = 0.0;
				curLength = -1.0;
			}
			if (text == "Starting playback...")
			{
				SWMplayer.Write("volume " + volume + " 1\n");
				PaintMouseDown(GetButtonByAction(skinInfo, "play"), -2, -1);
				curLength = -1.0;
				readyToPlay = true;
				isPlaying = true;
				if (isVideo)
				{
					while (win32.FindWindow("MPlayer - The Movie Player", "MPlayer") == 0)
					{
						Thread.Sleep(100);
					}
					int visual = SpawnForm("visual", this);
					string[] pathParts = curFile.Split(CreateArray(Path.DirectorySeparatorChar.ToString()), StringSplitOptions.None);
					string[] nameParts = pathParts[pathParts.GetUpperBound(0)].Split(CreateArray("."), StringSplitOptions.None);
					marquee.ChangeMarquee(string.Join(".", nameParts, 0, nameParts.GetUpperBound(0)), false);
					int hWnd = (int)forms[visual].Handle;
					videoWindow = win32.FindWindow("MPlayer - The Movie Player", "MPlayer");
					win32.SetParent(videoWindow, hWnd);
					win32.SetParent((int)forms[visual].picBox[0].Handle, hWnd);
					win32.MoveWindow(videoWindow, 0, 0, forms[visual].Width, forms[visual].Height, true);
					int artPic = findPic("albumart");
					if (artPic > -1)
					{
						picBox[artPic].ImageLocation = "skins/" + settings[0] + "/videoart.jpg";
					}
				}
				else
				{
					int visual = FindForm("visual");
					try
					{
						forms[visual].Hide();
					}
					catch
					{
					}
					if (curArtist.Trim() == "")
					{
						curArtist = "Unknown Artist";
					}
					if (curTitle.Trim() == "")
					{
						curTitle = curFile;
					}
					marquee.ChangeMarquee(curArtist + " - " + curTitle, false);
					string albumArt = GetAlbumArt(curArtist, curAlbum, curFile);
					int artPic = findPic("albumart");
					if (artPic > -1)
					{
						picBox[artPic].ImageLocation = albumArt;
					}
					int curplsArtPic = forms[FindForm("curpls")].findPic("albumart");
					if (curplsArtPic > -1)
					{
						forms[FindForm("curpls")].picBox[curplsArtPic].ImageLocation = albumArt;
					}
				}
			}
			else
			{
				if (text.StartsWith("VIDEO: "))
				{
					isVideo = true;
					PaintMouseDown(GetButtonByAction(skinInfo, "visual"), -2, -1);
					return;
				}
				if (text.StartsWith(" Artist: "))
				{
					PrintLabel("label", "artist", text.Substring(9));
					curArtist = text.Substring(9);
					return;
				}
				if (text.StartsWith(" Title: "))
				{
					PrintLabel("label", "title", text.Substring(8));
					curTitle = text.Substring(8);
					return;
				}
				if (text.StartsWith(" Album: "))
				{
					PrintLabel("label", "album", text.Substring(8));
					curAlbum = text.Substring(8);
					return;
				}
				if (text.Length > 11 && text.StartsWith("ANS_LENGTH="))
				{
					curLength = Convert.ToDouble(text.Substring(11), CultureInfo.InvariantCulture);
				}
			}
		}

		private void UnShuffle()
		{
			if (unShuffledPlayList.Count > 0)
			{
				menu.MenuList = (ArrayList)unShuffledPlayList.Clone();
			}
		}

		public void ClickButton(string action)
		{
			ObjectInfo objInfo = GetButtonByAction(skinInfo, action);
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, objInfo.Left + 1, objInfo.Top + 1, 0);
			frmSkin_MouseDown(new object(), e);
		}

		public void frmSkin_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if (lockPassword != "" && formName != "osk")
			{
				frmSkin.OSK(LockHandler, this);
				return;
			}
			if (formName == "gps")
			{
				win32.MoveWindow(GPSWindow, 0, 0, ScaleX(tWidth), ScaleY(tHeight), true);
				Width = ScaleX(tWidth);
				Height = ScaleY(tHeight);
				PositionForm(this);
				win32.SetWindowRgn((IntPtr)GPSWindow, win32.CreateRectRgn(0, 0, Width, Height), true);
				return;
			}
			int x = DeScaleX(e.X);
			int y = DeScaleY(e.Y);
			frmSkin.GetButtonFromXY(x, y, skinInfo, out ObjectInfo info);
			if (info.Type == null)
			{
				return;
			}
			if (info.Action == "progressbar")
			{
				lastElapsed = elapsed;
				elapsed = (double)(x - pbl) / pbw * curLength;
				SWMplayer.Write("seek " + Math.Round(elapsed) + " 2\n");
				return;
			}
			int num = -1;
			string[] command = info.Action.Split(CreateArray(" "), StringSplitOptions.None);
			if (info.Action == "rating")
			{
				if (info.dirHighlight)
				{
					num = (int)(100.0 * (y - info.Top) / info.Height);
					PaintMouseDown(info, -1, (int)(num * info.Height / 100.0));
				}
				else
				{
					num = (int)(100.0 * (x - info.Left) / info.Width);
					PaintMouseDown(info, (int)(num * info.Width / 100.0), -1);
				}
			}
			else
			{
				PaintMouseDown(info);
			}
			ParseClick(command, num);
		}

		public void ParseClick(string[] command, int x)
		{
			int num;
			int index;
			if (clickHandler != null)
			{
				handlerArgs = command;
				clickHandler(this, new EventArgs());
				if (disposeOnClick)
				{
					Dispose();
				}
			}
			if (command[0] == "spawn")
			{
				if (command[1] == "gps" && topWindow == FindForm("gps"))
				{
					GPSFullScreen();
				}
				else if (isVideo && command[1] == "filesvideo" && topWindow != FindForm("visual"))
				{
					SpawnForm("visual", this);
				}
				else
				{
					SpawnForm(command[1], this);
				}
			}
			else if (command[0] == "visual")
			{
				if (isVideo)
				{
					if (topWindow != FindForm("visual"))
					{
						SpawnForm("visual", this);
					}
					else
					{
						videoFS = true;
						VideoFullScreen();
					}
				}
				else if (topWindow == FindForm("gps"))
				{
					GPSFullScreen();
				}
			}
			else if (command[0] == "message")
			{
				OKBox(string.Join(" ", command, 1, command.GetUpperBound(0)));
			}
			else if (command[0] == "rating")
			{
				if (curIndex > -1)
				{
					SongInfo value = (SongInfo)Library.AllSongs[curIndex];
					value.Rating = x.ToString().PadLeft(3, '0');
					UpdateLibrary(curIndex, "r", value.Rating);
					Library.AllSongs[curIndex] = value;
				}
			}
			else if (command[0] == "quit")
			{
				YesOrNo("Are you sure you want to quit?", QuitHandler);
			}
			else if (command[0] == "movback")
			{
				StartMovies();
			}
			else if (command[0] == "libback")
			{
				if (library.libState == -1)
				{
					Hide();
				}
				else
				{
					library.StartLibrary();
				}
			}
			else if (command[0] == "showalbum")
			{
				ShowAlbum();
			}
			else if (command[0] == "scrldn")
			{
				if (formName == "pictures")
				{
					ScrollPictures(menuStart + numPicBoxes);
				}
				else
				{
					menu.Scroll(false);
				}
			}
			else if (command[0] == "scrlup")
			{
				if (formName == "pictures")
				{
					ScrollPictures(menuStart - numPicBoxes);
				}
				else
				{
					menu.Scroll(true);
				}
			}
			else if (command[0] == "dvdload")
			{
				Play("dvd://");
			}
			else if (command[0] == "hideme")
			{
				Hide();
			}
			else if (command[0] == "hideall")
			{
				topWindow = 0;
				for (int i = 1; i < 100; i++)
				{
					if (forms[i] != null)
					{
						forms[i].Hide();
					}
				}
			}
			else if (command[0] == "rew")
			{
				SWMplayer.Write("seek -10 0\n");
				elapsed -= 10.0;
			}
			else if (command[0] == "fwd")
			{
				SWMplayer.Write("seek +10 0\n");
				elapsed += 10.0;
			}
			else if (command[0] == "next")
			{
				PlaylistSeek(1);
			}
			else if (command[0] == "prev")
			{
				PlaylistSeek(-1);
			}
			else if (command[0].StartsWith("menu"))
			{
				menu.Clicked(Convert.ToInt32(command[0].Substring(4, 1)) - 1);
				if (menu.menuIndex == -1)
				{
					return;
				}
				if (formName == "curpls")
				{
					Play(menu.menuItem, menu.index + menu.menuStart);
				}
				else if (formName == "results")
				{
					Hide();
					owner.menu.DisplayMenu(menu.menuItem.Index);
					owner.ParseClick(CreateArray("menu" + (menu.menuItem.Index - owner.menu.menuStart + 1)), 0);
				}
				else if (formName == "video")
				{
					Play(menu.value);
				}
				else if (formName == "movies")
				{
					if (menu.menuItem.Type == 0 && frmSkin.HasInternet())
					{
						string url = GetUrl("http://us.wap.yahoo.com/p/movies/det?tid=" + menu.menuItem.Rating);
						if (url == "")
						{
							frmSkin.OKBox("Error retrieving data.");
						}
						else
						{
							string[] parts = url.Split(CreateArray("<a href=\"http://us.wap.yahoo.com/p/movies/det?mi"), StringSplitOptions.None);
							PrintLabel("label", "title", menu.menuItem.Artist);
							menu.MenuList.Clear();
							SongInfo movie = default(SongInfo);
							movie.Artist = menu.menuItem.Artist;
							foreach (string part in parts)
							{
								int pos = part.IndexOf("d=");
								if (pos == 0)
								{
									string movieId = part.Substring(pos + 2, 10);
									pos = part.IndexOf(">");
									string movieTitle = part.Substring(pos + 1, part.IndexOf("<") - pos - 1);
									pos = part.IndexOf("<br/>");
									string movieTimes = part.Substring(pos + 5, part.IndexOf("</p>") - pos - 5);
									movieTimes = movieTimes.Trim();
									movie.Type = 1;
									movie.Rating = movieId;
									movie.Title = movieTitle;
									movie.Album = movieTimes;
									menu.MenuList.Add(movie);
								}
							}
							menu.DisplayMenu(0, "{TITLE}");
						}
					}
					else if (frmSkin.HasInternet())
					{
						int showtimes = SpawnForm("showtimes", this);
						forms[showtimes].PrintLabel("label", "theater", menu.menuItem.Artist);
						forms[showtimes].PrintLabel("label", "title", menu.menuItem.Title);
						forms[showtimes].PrintLabel("label", "showtimes", menu.menuItem.Album, 0, wrap: true);
						string page = GetUrl("http://us.wap.yahoo.com/p/movies/det?mid=" + menu.menuItem.Rating);
						string[] lines = page.Split(CreateArray("\n"), StringSplitOptions.RemoveEmptyEntries);
						if (lines.GetUpperBound(0) == -1)
						{
							frmSkin.OKBox("Error retrieving data.");
						}
						else
						{
							string[] paragraphs = new string[0];
							foreach (string line in lines)
							{
								if (line.Contains("</p><p>Rated "))
								{
									paragraphs = line.Split(CreateArray("</p><p>"), StringSplitOptions.None);
								}
							}
							if (paragraphs.GetUpperBound(0) >= 3)
							{
								forms[showtimes].PrintLabel("label", "desc", "(" + paragraphs[2] + ")  " + paragraphs[3], 0, wrap: true);
							}
						}
					}
				}
				else if (formName.StartsWith("files"))
				{
					if (menu.menuItem.Type == 3)
					{
						if (formName == "filesmusic")
						{
							BrowseFiles(menu.menuItem.Filename, settings[8]);
						}
						else if (formName == "filesvideo")
						{
							BrowseFiles(menu.menuItem.Filename, settings[9]);
						}
						else if (formName == "filespictures")
						{
							BrowseFiles(menu.menuItem.Filename, "\0pictures");
						}
					}
					else
					{
						index = 0;
						int curpls = FindForm("curpls");
						if (shuffled)
						{
							forms[0].ClickButton("shuffle");
						}
						forms[curpls].menu.MenuList.Clear();
						foreach (SongInfo song in menu.MenuList)
						{
							if (index++ == menu.menuStart + menu.index)
							{
								Play(song, forms[curpls].menu.MenuList.Count);
							}
							if (song.Type == 1)
							{
								forms[curpls].menu.MenuList.Add(song);
							}
						}
						forms[curpls].menu.DisplayMenu(0, "{TITLE}");
					}
				}
				else if (formName == "library")
				{
					library.Clicked();
				}
			}
			else if (command[0] == "dispose")
			{
				Dispose();
			}
			else if (command[0] == "volup")
			{
				marquee.lastMarqueeText = marquee.label.Caption;
				volDirection = 1;
				timer3.Enabled = true;
			}
			else if (command[0] == "voldown")
			{
				marquee.lastMarqueeText = marquee.label.Caption;
				volDirection = -1;
				timer3.Enabled = true;
			}
			else if (command[0] == "mute")
			{
				SWMplayer.Write("mute\n");
			}
			else if (command[0] == "shuffle")
			{
				int curpls = FindForm("curpls");
				shuffled = !shuffled;
				if (shuffled)
				{
					Random random = new Random();
					forms[curpls].unShuffledPlayList = (ArrayList)forms[curpls].menu.MenuList.Clone();
					for (num = 0; num < forms[curpls].menu.MenuList.Count; num++)
					{
						object swap = forms[curpls].menu.MenuList[num];
						int other = random.Next(0, forms[curpls].menu.MenuList.Count);
						forms[curpls].menu.MenuList[num] = forms[curpls].menu.MenuList[other];
						forms[curpls].menu.MenuList[other] = swap;
					}
				}
				else
				{
					forms[curpls].UnShuffle();
				}
				forms[curpls].menu.DisplayMenu(0);
				plsIndex = -1;
			}
			else if (command[0] == "desktop")
			{
				forms[0].Capture = false;
				forms[0].Hide();
				frmSkin desktopIcon = new frmSkin("desktopicon");
				desktopIcon.MouseDown += desktopIcon.ShowFreeway;
				desktopIcon.Show();
				win32.SetParent((int)desktopIcon.Handle, 0);
				desktopIcon.Left = Screen.PrimaryScreen.Bounds.Width - desktopIcon.Width;
				desktopIcon.Top = (Screen.PrimaryScreen.Bounds.Height - desktopIcon.Height) / 2;
			}
			else if (command[0] == "queryartist" && curArtist != "")
			{
				index = SpawnForm("library", this);
				library.libState = LIBST_ALBUM;
				library.queryFields[LIBST_ARTIST] = curArtist;
				library.queryFields[LIBST_ALBUM] = "";
				forms[index].PrintLabel("label", "title", "Albums by " + curArtist);
				if (forms[index].picBox[forms[index].findPic("albumart")].ImageLocation != "skins/" + settings[0] + "/defaultalbumart.jpg")
				{
					forms[index].picBox[forms[index].findPic("albumart")].ImageLocation = "skins/" + settings[0] + "/defaultalbumart.jpg";
				}
				library.currentQuery = library.QuerySongList(Library.AllSongs, library.queryFields);
				library.currentQuery.Sort(new SortClass(library.libState, true));
				forms[index].menu.MenuList = (ArrayList)library.currentQuery.Clone();
				forms[index].menu.MenuList = Library.KillDupes(forms[index].menu.MenuList, LIBST_ALBUM);
				SongInfo songInfo = default(SongInfo);
				songInfo.Filename = "bbs";
				songInfo.Index = -2;
				songInfo.Artist = curArtist;
				songInfo.Album = "(All Songs by " + curArtist + ")";
				forms[index].menu.MenuList.Insert(0, songInfo);
				forms[index].menu.DisplayMenu(0, "{ALBUM}");
				forms[index].menu.menuStart = 0;
			}
			else if (command[0] == "hibernate")
			{
				YesOrNo("Are you sure you want to hibernate?", HibHandler);
			}
			else if (command[0] == "restart")
			{
				YesOrNo("Are you sure you want to restart?", RebootHandler);
			}
			else if (command[0] == "key")
			{
				char[] keys = (!shifted) ? keys1 : keys2;
				oskEntry += keys[Convert.ToInt32(command[1])];
				PrintLabel("label", "input", oskEntry);
				if (shifted && !capsLock)
				{
					ShiftKeys();
				}
			}
			else if (command[0] == "keyshift")
			{
				ShiftKeys();
			}
			else if (command[0] == "keybksp")
			{
				if (oskEntry.Length > 0)
				{
					oskEntry = oskEntry.Substring(0, oskEntry.Length - 1);
				}
				PrintLabel("label", "input", oskEntry);
			}
			else if (command[0] == "keycapslock")
			{
				if (capsLock)
				{
					capsLock = !capsLock;
					ShiftKeys();
				}
				else
				{
					ShiftKeys();
					capsLock = !capsLock;
				}
			}
			else if (command[0] == "search")
			{
				frmSkin.OSK(SearchHandler, this);
			}
			else if (command[0] == "lock")
			{
				frmSkin.OSK(LockHandler, this);
			}
			else if (command[0] == "newpls")
			{
				frmSkin.OSK(NewPlsHandler, this);
			}
			else if (command[0] == "delpls")
			{
				if (menu.menuIndex > -1)
				{
					if (menu.menuItem.Filename != "(Current Playlist)")
					{
						menu.MenuList.Remove(menu.menuItem);
						File.Delete(menu.menuItem.Filename);
						menu.DisplayMenu(menu.menuStart);
						if (menu.menuIndex < menu.MenuList.Count)
						{
							menu.menuItem = (SongInfo)menu.MenuList[menu.menuIndex];
						}
						else
						{
							menu.menuIndex--;
							menu.menuItem = (SongInfo)menu.MenuList[menu.menuIndex];
						}
					}
				}
			}
			else if (command[0] == "plsedit")
			{
				if (menu.menuIndex > -1)
				{
					num = SpawnForm("plsedit", this);
					forms[num].StartPlsEdit(menu.menuItem.Filename);
				}
			}
			else if (command[0] == "addtocur" && fnPlaylist != "(Current Playlist)")
			{
				if (menu.menuIndex > -1)
				{
					num = FindForm("curpls");
					if (shuffled)
					{
						forms[0].ClickButton("shuffle");
					}
					forms[num].menu.MenuList.Add(menu.menuItem);
					forms[num].menu.DisplayMenu(forms[num].menu.menuStart);
				}
			}
			else if (command[0] == "loadpls" && fnPlaylist != "(Current Playlist)")
			{
				num = FindForm("curpls");
				if (shuffled)
				{
					forms[0].ClickButton("shuffle");
				}
				forms[num].menu.MenuList = (ArrayList)menu.MenuList.Clone();
				forms[num].menu.menuStart = 0;
				forms[num].menu.DisplayMenu(0);
			}
			else if (command[0] == "addentry")
			{
				if (fnPlaylist == "(Current Playlist)")
				{
					frmSkin.OKBox("Please use the library to add songs to the current playlist.");
				}
				else
				{
					int lib = FindForm("library");
					forms[lib].Show();
					forms[lib].BringToFront();
					library.libFunction = LIBFN_PLAYLIST;
				}
			}
			else if (command[0] == "delentry" && menu.menuIndex > -1)
			{
				menu.MenuList.Remove(menu.menuItem);
				menu.DisplayMenu(menu.menuStart);
				if (fnPlaylist == "(Current Playlist)")
				{
					num = FindForm("curpls");
					forms[num].menu.MenuList.Remove(menu.menuItem);
					forms[num].menu.DisplayMenu(forms[num].menu.menuStart);
				}
				else
				{
					StreamWriter streamWriter = new StreamWriter(fnPlaylist);
					foreach (SongInfo song in menu.MenuList)
					{
						streamWriter.Write(song.Index + "\n");
					}
					streamWriter.Close();
				}
				if (menu.menuIndex < menu.MenuList.Count)
				{
					menu.menuItem = (SongInfo)menu.MenuList[menu.menuIndex];
				}
				else
				{
					menu.menuIndex--;
					if (menu.menuIndex > -1)
					{
						menu.menuItem = (SongInfo)menu.MenuList[menu.menuIndex];
					}
				}
			}
			else if (command[0] == "library")
			{
				int lib = FindForm("library");
				forms[lib].Show();
				forms[lib].BringToFront();
				library.libFunction = LIBFN_NORMAL;
			}
			else if (command[0] == "play")
			{
				SWMplayer.Write("pause\n");
				isPlaying = !isPlaying;
			}
		}

		public void LoadBitmap(out Graphics gfx, string filename)
		{
			Bitmap bitmap = new Bitmap(filename);
			tWidth = bitmap.Width;
			tHeight = bitmap.Height;
			Graphics graphics = CreateGraphics();
			IntPtr hdc = graphics.GetHdc();
			IntPtr hdc2 = win32.CreateCompatibleDC(hdc);
			win32.SelectObject(hdc2, bitmap.GetHbitmap());
			gfx = Graphics.FromHdc(hdc2);
			graphics.ReleaseHdc();
			graphics.Dispose();
			win32.DeleteDC(hdc);
			bitmap.Dispose();
		}

		private void frmSkin_Load(object sender, EventArgs e)
		{
			base.FormClosed += frmSkin_FormClosed;
			if (settings[11] == "1")
			{
				Cursor.Hide();
			}
			if (formName == "flash")
			{
				flashCtl = new AxShockwaveFlash();
				flashCtl.Visible = true;
				flashCtl.Left = 0;
				flashCtl.Top = 0;
				flashCtl.Width = 800;
				flashCtl.Height = 600;
				base.Width = flashCtl.Width;
				base.Height = flashCtl.Height;
				base.Controls.Add(flashCtl);
				LoadFlashMovie("main.swf");
				flashCtl.FSCommand += FSCommandHandler;
				return;
			}
			Paint += frmSkin_Paint;
			base.Shown += frmSkin_Shown;
			base.MouseUp += frmSkin_MouseUp;
			base.MouseMove += frmSkin_MouseMove;
			base.MouseDown += frmSkin_MouseDown;
			Hide();
			if (formName == null)
			{
				win32.SetParent((int)Handle, (int)forms[0].Handle);
				return;
			}
			ObjectInfo posn = default(ObjectInfo);
			ObjectInfo lblMarquee = default(ObjectInfo);
			lblMarquee.Left = -1;
			skinInfo = GetSkinInfo(formName, out int menuItems, ref lblMarquee, ref btnProgressBar, ref posn);
			picBox = new PictureBox[100];
			LoadBitmap(out picDown, "skins/" + settings[0] + "/screens/" + formName + "_down.png");
			LoadBitmap(out _picDown, "skins/" + settings[0] + "/screens/" + formName + "_down.png");
			LoadBitmap(out picOff, "skins/" + settings[0] + "/screens/" + formName + "_off.png");
			LoadBitmap(out _picOff, "skins/" + settings[0] + "/screens/" + formName + "_off.png");
			LoadBitmap(out picBg, "skins/" + settings[0] + "/screens/" + formName + "_off.png");
			LoadBitmap(out _picBg, "skins/" + settings[0] + "/screens/" + formName + "_off.png");
			if (File.Exists("skins/" + settings[0] + "/screens/" + formName + "_on.png"))
			{
				LoadBitmap(out picOn, "skins/" + settings[0] + "/screens/" + formName + "_on.png");
				LoadBitmap(out _picOn, "skins/" + settings[0] + "/screens/" + formName + "_on.png");
			}
			else
			{
				LoadBitmap(out picOn, "skins/" + settings[0] + "/screens/" + formName + "_down.png");
				LoadBitmap(out _picOn, "skins/" + settings[0] + "/screens/" + formName + "_down.png");
			}
			if (formName == "main")
			{
				wWidth = tWidth;
				wHeight = tHeight;
				if (settings[17] == "1")
				{
					xMult = (double)Screen.PrimaryScreen.Bounds.Width / tWidth;
					yMult = (double)Screen.PrimaryScreen.Bounds.Height / tHeight;
					content[0] = ScaleX(content[0]);
					content[1] = ScaleY(content[1]);
					content[2] = ScaleX(content[2]);
					content[3] = ScaleY(content[3]);
				}
			}
			if (lblMarquee.Left > -1)
			{
				marquee = new Marquee(this, lblMarquee);
			}
			int num = 0;
			foreach (ObjectInfo objectInfo in skinInfo)
			{
				if (objectInfo.Type == "picture")
				{
					numPicBoxes++;
					picBox[num] = new PictureBox();
					if (objectInfo.Name == "albumart")
					{
						picBox[num].ImageLocation = "skins/" + settings[0] + "/defaultalbumart.jpg";
					}
					picBox[num].Left = ScaleX(objectInfo.Left);
					picBox[num].Top = ScaleY(objectInfo.Top);
					picBox[num].Width = ScaleX(objectInfo.Width);
					picBox[num].Height = ScaleY(objectInfo.Height);
					picBox[num].SizeMode = PictureBoxSizeMode.StretchImage;
					picBox[num].Visible = true;
					picBox[num].Tag = objectInfo.Name;
					picBox[num].BackColor = Color.White;
					Controls.Add(picBox[num]);
					num++;
				}
			}
			if (formName == "main")
			{
				pMplayer.OutputDataReceived += OutputDataReceived;
				pbl = btnProgressBar.Left;
				pbt = btnProgressBar.Top;
				pbw = btnProgressBar.Width;
				pbh = btnProgressBar.Height;
			}
			else if (formName == "results")
			{
				menu = new Menu(this, menuItems);
			}
			else if (formName == "osk")
			{
				ShiftKeys();
			}
			else if (formName == "visual")
			{
				picBox[0] = new PictureBox();
				picBox[0].Click += VideoClicked;
				picBox[0].DoubleClick += VideoClicked;
				picBox[0].Left = 0;
				picBox[0].Top = 0;
				picBox[0].Width = tWidth;
				picBox[0].Height = tHeight;
				picBox[0].Visible = true;
				picBox[0].BackColor = Color.FromArgb(0, 255, 0);
				picBox[0].BorderStyle = BorderStyle.None;
				Controls.Add(picBox[0]);
			}
			else if (formName == "filesmusic")
			{
				menu = new Menu(this, menuItems);
				BrowseFiles(settings[2], settings[8]);
			}
			else if (formName == "filesvideo")
			{
				menu = new Menu(this, menuItems);
				BrowseFiles(settings[3], settings[9]);
			}
			else if (formName == "filespictures")
			{
				menu = new Menu(this, menuItems);
				BrowseFiles(settings[13], '\0' + "pictures");
			}
			else if (formName == "movies")
			{
				menu = new Menu(this, menuItems);
				StartMovies();
			}
			else if (formName == "pictures")
			{
				for (int i = 0; i < numPicBoxes; i++)
				{
					picBox[i].MouseClick += Picture_Clicked;
					picBox[i].BackColor = Color.Black;
				}
			}
			else if (formName == "weather" && frmSkin.HasInternet())
			{
				XmlTextReader xmlTextReader;
				try
				{
					xmlTextReader = new XmlTextReader("http://xml.weather.yahoo.com/forecastrss?p=" + settings[1] + "&u=" + ((settings[18] == "standard") ? "f" : "c"));
					xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
					xmlTextReader.DtdProcessing = DtdProcessing.Ignore;
					xmlTextReader.MoveToContent();
				}
				catch
				{
					spawn = false;
					frmSkin.OKBox("Error retrieving weather information.");
					return;
				}
				int forecast = 1;
				while (xmlTextReader.Read())
				{
					if (xmlTextReader.NodeType.ToString() == "Element")
					{
						if (xmlTextReader.Name == "yweather:location")
						{
							PrintLabel("label", "location", xmlTextReader.GetAttribute("city"));
						}
						else if (xmlTextReader.Name == "yweather:wind")
						{
							PrintLabel("label", "windchill", "(" + xmlTextReader.GetAttribute("chill") + " " + '°' + ((settings[18] == "standard") ? "F" : "C") + ")");
							PrintLabel("label", "wind", xmlTextReader.GetAttribute("speed") + " " + ((settings[18] == "standard") ? "mph" : "kph"));
						}
						else if (xmlTextReader.Name == "yweather:atmosphere")
						{
							PrintLabel("label", "humidity", xmlTextReader.GetAttribute("humidity") + "%");
							PrintLabel("label", "pressure", xmlTextReader.GetAttribute("pressure") + " " + ((settings[18] == "standard") ? "in" : "mb"));
							string attribute = xmlTextReader.GetAttribute("rising");
							if (attribute == "0")
							{
								PrintLabel("label", "barometer", "(Steady)");
							}
							else if (attribute == "1")
							{
								PrintLabel("label", "barometer", "(Rising)");
							}
							else if (attribute == "2")
							{
								PrintLabel("label", "barometer", "(Falling)");
							}
							PrintLabel("label", "visibility", Convert.ToString(Convert.ToInt32(xmlTextReader.GetAttribute("visibility")) / 100) + " " + ((settings[18] == "standard") ? "mi" : "km"));
						}
						else if (xmlTextReader.Name == "yweather:astronomy")
						{
							PrintLabel("label", "sunrise", xmlTextReader.GetAttribute("sunrise"));
							PrintLabel("label", "sunset", xmlTextReader.GetAttribute("sunset"));
						}
						else if (xmlTextReader.Name == "yweather:condition")
						{
							PrintLabel("label", "curtemp", xmlTextReader.GetAttribute("temp") + '°');
							picBox[findPic("current")].ImageLocation = "skins/" + settings[0] + "/weather/" + xmlTextReader.GetAttribute("code") + ".png";
						}
						else if (xmlTextReader.Name == "yweather:forecast")
						{
							picBox[findPic("forecast" + forecast)].ImageLocation = "skins/" + settings[0] + "/weather/" + xmlTextReader.GetAttribute("code") + ".png";
							PrintLabel("label", "day" + forecast, xmlTextReader.GetAttribute("day"));
							PrintLabel("label", "temp" + forecast++, xmlTextReader.GetAttribute("high") + '°' + "/" + xmlTextReader.GetAttribute("low") + '°');
						}
					}
				}
				xmlTextReader.Close();
			}
			else if (formName == "search")
			{
				MessageBox.Show(owner.Tag + "");
			}
			else if (formName == "gps")
			{
				string className = "";
				string windowName = "";
				Process process = new Process();
				if (settings[7] == "iguidance")
				{
					process.StartInfo.FileName = settings[4];
					process.StartInfo.Arguments = "nowarning";
					className = "IntellinavWCls";
					windowName = "iGuidance";
				}
				else if (settings[7] == "freedrive")
				{
					process.StartInfo.FileName = settings[5];
					className = "ThunderRT6FormDC";
					windowName = "FreeDrive";
				}
				else if (settings[7] == "mappoint")
				{
					process.StartInfo.FileName = settings[6];
				}
				if (!File.Exists(process.StartInfo.FileName))
				{
					spawn = false;
					frmSkin.OKBox("Unable to find the specified GPS executable.");
				}
				else
				{
					process.StartInfo.UseShellExecute = false;
					process.Start();
					while (windowName != "" && win32.FindWindow(className, windowName) == 0)
					{
						Thread.Sleep(100);
					}
					GPSWindow = win32.FindWindow(className, windowName);
					win32.SetParent(GPSWindow, (int)Handle);
					win32.SetWindowLong((IntPtr)GPSWindow, -16, 369098752);
					if (settings[7] == "iguidance")
					{
						win32.PostMessage((IntPtr)win32.FindWindow("#32770", "Warning"), 16, 0, 0);
						win32.PostMessage((IntPtr)win32.FindWindowEx(GPSWindow, 0, "AfxControlBar42s", null), 16, 0, 0);
						win32.PostMessage((IntPtr)win32.FindWindowEx(GPSWindow, 0, "msctls_statusbar32", null), 16, 0, 0);
					}
					win32.MoveWindow(GPSWindow, 0, 0, ScaleX(tWidth), ScaleY(tHeight), true);
				}
			}
			else if (formName == "video")
			{
				menu = new Menu(this, menuItems);
				BrowseFiles(settings[3], settings[9]);
			}
			else if (formName == "curpls")
			{
				menu = new Menu(this, menuItems);
				if (File.Exists("resume.fpl"))
				{
					try
					{
						StreamReader streamReader = new StreamReader("resume.fpl");
						while (streamReader.Peek() != -1)
						{
							int song = Convert.ToInt32(streamReader.ReadLine());
							if (song > -1)
							{
								menu.MenuList.Add(Library.AllSongs[song]);
							}
						}
						streamReader.Close();
					}
					catch
					{
						menu.MenuList.Clear();
					}
				}
				menu.DisplayMenu(0, "{ARTIST} - {TITLE}");
			}
			else if (formName == "playlists")
			{
				menu = new Menu(this, menuItems);
				StartPlaylists();
			}
			else if (formName == "plsedit")
			{
				menu = new Menu(this, menuItems);
			}
			else if (formName == "library")
			{
				library = new Library(this, menuItems);
				menu = library.menu;
				for (int j = 0; j < 8; j++)
				{
					library.queryFields[j] = "";
				}
				library.StartLibrary();
			}
			FormBorderStyle = FormBorderStyle.None;
			Width = ScaleX(tWidth);
			Height = ScaleY(tHeight);
			if (formName == "main")
			{
				Left = 0;
				Top = 0;
				forms[SpawnForm("curpls", this)].Hide();
				forms[SpawnForm("library", this)].Hide();
				forms[SpawnForm("visual", this)].Hide();
			}
			else
			{
				win32.SetParent((int)Handle, (int)forms[0].Handle);
				if (posn.Left > -1)
				{
					Left = posn.Left;
					Top = posn.Top;
				}
				else
				{
					PositionForm(this);
				}
			}
			for (int k = 0; k < 4; k++)
			{
				hdcs[k] = false;
			}
			DrawStaticLabels(skinInfo);
			IntPtr hdc = picBg.GetHdc();
			IntPtr hdc2 = picOff.GetHdc();
			win32.BitBlt(hdc, 0, 0, tWidth, tHeight, hdc2, 0, 0, win32.TernaryRasterOperations.SRCCOPY);
			picBg.ReleaseHdc();
			picOff.ReleaseHdc();
			if (formName == "main")
			{
				timer1.Enabled = true;
				timer1_Tick(sender, e);
			}
			if (marquee != null)
			{
				marquee.ChangeMarquee("Welcome to Freeway", false);
			}
		}

		private void FSCommandHandler(object sender, _IShockwaveFlashEvents_FSCommandEvent e)
		{
			Debug.Print("command: " + e.command + ", args :" + e.args);
			if (e.command == "AUDIO")
			{
				LoadFlashMovie("audio.swf");
			}
		}

		private void LoadFlashMovie(string relfn)
		{
			flashCtl.LoadMovie(0, Application.StartupPath + "/skins/" + settings[0] + "/" + relfn);
		}

		private void Picture_Clicked(object sender, MouseEventArgs e)
		{
			PictureBox pictureBox = (PictureBox)sender;
			PictureBox pictureBox2 = new PictureBox();
			if (pictureBox.ImageLocation == null)
			{
				return;
			}
			frmSkin frmSkin = new frmSkin("viewpic");
			frmSkin.Show();
			frmSkin.Top = 0;
			frmSkin.Left = 0;
			frmSkin.Width = forms[0].Width;
			frmSkin.Height = forms[0].Height;
			pictureBox2.Left = 0;
			pictureBox2.Top = 0;
			pictureBox2.Width = frmSkin.Width;
			pictureBox2.Height = frmSkin.Height;
			pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
			pictureBox2.BackColor = Color.Black;
			pictureBox2.ImageLocation = pictureBox.ImageLocation;
			pictureBox2.MouseClick += DisposeParent;
			frmSkin.Controls.Add(pictureBox2);
		}

		private void DisposeParent(object sender, MouseEventArgs e)
		{
			PictureBox pictureBox = (PictureBox)sender;
			pictureBox.Parent.Dispose();
		}

		private void VideoClicked(object sender, EventArgs e)
		{
			if (videoFS)
			{
				Width = ScaleX(tWidth);
				Height = ScaleY(tHeight);
				Left = content[0] + (content[2] - Width) / 2;
				Top = content[1] + (content[3] - Height) / 2;
				picBox[0].Width = Width;
				picBox[0].Height = Height;
				win32.MoveWindow(videoWindow, 0, 0, Width, Height, true);
			}
			else
			{
				VideoFullScreen();
			}
			videoFS = !videoFS;
		}

		private void VideoFullScreen()
		{
			int index = FindForm("visual");
			forms[index].Top = 0;
			forms[index].Left = 0;
			forms[index].Width = forms[0].Width;
			forms[index].Height = forms[0].Height;
			forms[index].picBox[0].Width = forms[0].Width;
			forms[index].picBox[0].Height = forms[0].Height;
			win32.MoveWindow(videoWindow, 0, 0, forms[index].Width, forms[index].Height, true);
		}

		private void BrowseFiles(string path, string patterns)
		{
			SongInfo songInfo = default(SongInfo);
			bool bAlbumArt = false;
			if (!Directory.Exists(path))
			{
				return;
			}
			if (patterns == '\0' + "pictures")
			{
				bAlbumArt = true;
				patterns = "";
			}
			curPath = path;
			menu.MenuList.Clear();
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			PrintLabel("label", "title", directoryInfo.FullName);
			string text = "";
			if (formName == "filesmusic")
			{
				text = settings[2];
			}
			else if (formName == "filesvideo")
			{
				text = settings[3];
			}
			else if (formName == "filespictures")
			{
				text = settings[13];
			}
			if (directoryInfo.FullName.Length > 3 && (settings[10] != "0" || directoryInfo.FullName.ToLower() != text.ToLower()))
			{
				songInfo.Type = 3;
				songInfo.Filename = directoryInfo.Parent.FullName;
				songInfo.Title = "[Parent Directory]";
				menu.MenuList.Add(songInfo);
			}
			DirectoryInfo[] directories = directoryInfo.GetDirectories();
			foreach (DirectoryInfo directoryInfo2 in directories)
			{
				songInfo.Type = 3;
				songInfo.Filename = directoryInfo2.FullName;
				songInfo.Title = "[" + directoryInfo2.Name + "]";
				menu.MenuList.Add(songInfo);
			}
			if (bAlbumArt && ((menu.MenuList.Count == 1 && (settings[10] != "0" || directoryInfo.FullName.ToLower() != text.ToLower())) || (menu.MenuList.Count == 0 && settings[10] == "0")))
			{
				ShowAlbum();
				BrowseFiles(directoryInfo.Parent.FullName, '\0' + "pictures");
				activateAlbum = true;
			}
			else
			{
				foreach (string searchPattern in patterns.Split(CreateArray(";"), StringSplitOptions.RemoveEmptyEntries))
				{
					FileInfo[] files = directoryInfo.GetFiles(searchPattern, SearchOption.TopDirectoryOnly);
					foreach (FileInfo fileInfo in files)
					{
						songInfo.Filename = fileInfo.FullName;
						songInfo.Title = fileInfo.Name;
						songInfo.Type = 1;
						songInfo.Album = "";
						songInfo.Artist = "Unknown Artist";
						songInfo.Index = -1;
						menu.MenuList.Add(songInfo);
					}
				}
				if (directoryInfo.FullName.Length > 3 && (settings[10] != "0" || directoryInfo.FullName.ToLower() != text.ToLower()))
				{
					menu.MenuList.Sort(1, menu.MenuList.Count - 1, new SortClass(LIBST_SONG, true));
				}
				else
				{
					menu.MenuList.Sort(new SortClass(LIBST_SONG, true));
				}
				menu.DisplayMenu(0, "{TITLE}");
			}
		}

		public int PrintLabel(ObjectInfo lbl, int offset, bool wrap)
		{
			return PrintLabel(lbl, offset, eraseLabel: true, wrap);
		}

		public int PrintLabel(ObjectInfo lbl, int offset, bool eraseLabel, bool wrap)
		{
			Font font = lbl.Font;
			Brush brush = lbl.Brush;
			int num = GetStringWidth(lbl.Caption, font);
			int lineHeight = GetStringHeight(lbl.Caption, font);
			if (lbl.Width == -1)
			{
				lbl.Width = num;
			}
			ArrayList arrayList = new ArrayList();
			string text = lbl.Caption;
			if (lbl.Type != "marquee")
			{
				int width = lbl.Width;
				string line = "";
				if (wrap)
				{
					while (GetStringWidth(text, font) > width)
					{
						line = text;
						string[] words = text.Split(CreateArray(" "), StringSplitOptions.None);
						for (int lastWord = words.GetUpperBound(0); lastWord >= 0 && GetStringWidth(line, font) > width; lastWord--)
						{
							line = string.Join(" ", words, 0, lastWord + 1);
						}
						if (line == text)
						{
							break;
						}
						text = text.Substring(line.Length + 1);
						arrayList.Add(line);
					}
					arrayList.Add(text);
				}
				else
				{
					if (lbl.Align == 0 && GetStringWidth(text, font) > width)
					{
						text += " ...";
					}
					while (GetStringWidth(text, font) > width)
					{
						text = text.Substring(0, text.Length - 4) + "...";
					}
					arrayList.Add(text);
				}
			}
			else
			{
				arrayList.Add(text);
			}
			if (lbl.Height == -1)
			{
				lbl.Height = GetStringHeight(text, font) * arrayList.Count;
			}
			int lines = 0;
			foreach (string item in arrayList)
			{
				int y = lbl.Top + lineHeight * lines;
				if (y > lbl.Top + lbl.Height)
				{
					break;
				}
				lines++;
				num = GetStringWidth(item, font);
				int x = lbl.Left + offset;
				if (lbl.Align == 2)
				{
					x += (lbl.Width - num) / 2;
				}
				else if (lbl.Align == 1)
				{
					x += lbl.Width - num;
				}
				if (lbl.Type != "marquee")
				{
					if (eraseLabel)
					{
						eraseLabel = false;
						IntPtr hdc = GetHdc(ref _picBg, 8);
						IntPtr hdc2 = GetHdc(ref picOff, 2);
						win32.BitBlt(hdc2, lbl.Left, lbl.Top, lbl.Width, lbl.Height, hdc, lbl.Left, lbl.Top, win32.TernaryRasterOperations.SRCCOPY);
						IntPtr hdc3 = GetHdc(ref picBg, 0);
						win32.BitBlt(hdc3, lbl.Left, lbl.Top, lbl.Width, lbl.Height, hdc, lbl.Left, lbl.Top, win32.TernaryRasterOperations.SRCCOPY);
						ReleaseHdc(ref picOff, 2);
						ReleaseHdc(ref picBg, 0);
						ReleaseHdc(ref _picBg, 8);
						hdc2 = GetHdc(ref picDown, 1);
						hdc = GetHdc(ref _picDown, 4);
						win32.BitBlt(hdc2, lbl.Left, lbl.Top, lbl.Width, lbl.Height, hdc, lbl.Left, lbl.Top, win32.TernaryRasterOperations.SRCCOPY);
						ReleaseHdc(ref picDown, 1);
						ReleaseHdc(ref _picDown, 4);
						hdc2 = GetHdc(ref picOn, 3);
						hdc = GetHdc(ref _picOn, 6);
						win32.BitBlt(hdc2, lbl.Left, lbl.Top, lbl.Width, lbl.Height, hdc, lbl.Left, lbl.Top, win32.TernaryRasterOperations.SRCCOPY);
						ReleaseHdc(ref picOn, 3);
						ReleaseHdc(ref _picOn, 6);
					}
					picOff.DrawString(item, font, brush, x, y);
					picOn.DrawString(item, font, brush, x, y);
					picDown.DrawString(item, font, brush, x, y);
					picBg.DrawString(item, font, brush, x, y);
				}
				else
				{
					marquee.Print(num, brush, item);
				}
			}
			return num;
		}

		private int GetStringWidth(string thestring, Font stringFont)
		{
			using (Graphics graphics = CreateGraphics())
			{
				return (int)graphics.MeasureString(thestring, stringFont).Width;
			}
		}

		private int GetStringHeight(string thestring, Font stringFont)
		{
			using (Graphics graphics = CreateGraphics())
			{
				return (int)graphics.MeasureString(thestring, stringFont).Height;
			}
		}

		public void PrintLabel(string lblType, string name, string what)
		{
			PrintLabel(lblType, name, what, 0, wrap: false);
		}

		public void PrintLabel(string lblType, string name, string what, int offset, bool wrap)
		{
			for (int i = 0; i < skinInfo.Count; i++)
			{
				ObjectInfo objectInfo = (ObjectInfo)skinInfo[i];
				if (objectInfo.Name == name)
				{
					objectInfo.Caption = what;
					PrintLabel(objectInfo, offset, wrap);
				}
			}
			Redraw();
		}

		private void DrawStaticLabels(ArrayList skinInfo)
		{
			for (int i = 0; i < skinInfo.Count; i++)
			{
				ObjectInfo objectInfo = (ObjectInfo)skinInfo[i];
				if (objectInfo.Type == "label" && objectInfo.Name == null)
				{
					PrintLabel(objectInfo, 0, wrap: false);
				}
			}
		}

		private void frmSkin_MouseMove(object sender, MouseEventArgs e)
		{
			if (formName == "desktopicon" || formName == "gps" || formName == "visual")
			{
				return;
			}
			int x = DeScaleX(e.X);
			int y = DeScaleY(e.Y);
			frmSkin.GetButtonFromXY(x, y, skinInfo, out ObjectInfo info);
			ObjectInfo objectInfo = ((iLastMM == -1) ? FakeObject() : ((ObjectInfo)skinInfo[iLastMM]));
			if (objectInfo.Action != info.Action || objectInfo.Action == null)
			{
				if (info.Action == "progressbar")
				{
					return;
				}
				PaintMouseMove(info);
			}
		}

		private void PaintMouseMove(ObjectInfo info)
		{
			if (info.Action == "rating" || (!info.highlightMouseOver && info.Action != null))
			{
				return;
			}
			IntPtr hdc = GetHdc(ref picBg, 0);
			IntPtr hdc2 = GetHdc(ref picOn, 3);
			win32.BitBlt(hdc, info.Left, info.Top, info.Width, info.Height, hdc2, info.Left, info.Top, win32.TernaryRasterOperations.SRCCOPY);
			ReleaseHdc(ref picBg, 0);
			ReleaseHdc(ref picOn, 3);
			IntPtr hdc3 = GetHdc(ref _picOn, 6);
			IntPtr hdc4 = GetHdc(ref _picBg, 8);
			win32.BitBlt(hdc4, info.Left, info.Top, info.Width, info.Height, hdc3, info.Left, info.Top, win32.TernaryRasterOperations.SRCCOPY);
			ReleaseHdc(ref _picOn, 6);
			ReleaseHdc(ref _picBg, 8);

			tmrRepaint_Tick(new object(), new EventArgs());
			tmrRepaint.Enabled = false;

			Redraw();
			iLastMM = info.Index;
		}

		private void frmSkin_Paint(object sender, PaintEventArgs e)
		{
			Redraw();
		}

		public IntPtr GetHdc(ref Graphics gfx, int which)
		{
			while (hdcs[which])
			{
				Thread.Sleep(100);
			}
			hdcs[which] = true;
			IntPtr result;
			while (true)
			{
				try
				{
					result = gfx.GetHdc();
				}
				catch
				{
					Thread.Sleep(100);
					continue;
				}
				break;
			}
			return result;
		}

		public void ReleaseHdc(ref Graphics gfx, int which)
		{
			hdcs[which] = false;
			gfx.ReleaseHdc();
		}

		private void Redraw()
		{
			Graphics gfx = CreateGraphics();
			IntPtr hdc = GetHdc(ref gfx, 9);
			IntPtr hdc2 = GetHdc(ref picBg, 0);
			win32.StretchBlt(hdc, 0, 0, ScaleX(tWidth), ScaleY(tHeight), hdc2, 0, 0, tWidth, tHeight, win32.TernaryRasterOperations.SRCCOPY);
			ReleaseHdc(ref picBg, 0);
			ReleaseHdc(ref gfx, 9);
			gfx.Dispose();
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			if (isPlaying)
			{
				elapsed += 1.0;
				int num = (int)elapsed / 60;
				int num2 = (int)elapsed % 60;
				PrintLabel("label", "curpos", $"{num:D2}:{num2:D2}");
				if (elapsed % 3.0 == 0.0)
				{
					readyToPlay = true;
				}
				if (elapsed > lastElapsed && elapsed <= curLength)
				{
					IntPtr hdc = GetHdc(ref picBg, 0);
					IntPtr hdc2 = GetHdc(ref _picBg, 8);
					IntPtr hdc3 = GetHdc(ref picOn, 3);
					IntPtr hdc4 = GetHdc(ref _picOn, 6);
					int nXSrc = pbl + (int)Math.Ceiling(lastElapsed / curLength * pbw);
					int num3 = (int)Math.Ceiling((elapsed - lastElapsed) / curLength * pbw);
					win32.BitBlt(hdc, nXSrc, pbt, num3, pbh, hdc3, nXSrc, pbt, win32.TernaryRasterOperations.SRCCOPY);
					win32.BitBlt(hdc2, nXSrc, pbt, num3, pbh, hdc4, nXSrc, pbt, win32.TernaryRasterOperations.SRCCOPY);
					ReleaseHdc(ref picOn, 3);
					ReleaseHdc(ref _picOn, 6);
					ReleaseHdc(ref picBg, 0);
					ReleaseHdc(ref _picBg, 8);
				}
				else if (elapsed < lastElapsed)
				{
					IntPtr hdc = GetHdc(ref picBg, 0);
					IntPtr hdc2 = GetHdc(ref _picBg, 8);
					IntPtr hdc3 = GetHdc(ref picOff, 2);
					IntPtr hdc4 = GetHdc(ref _picOff, 5);
					int nXSrc2 = pbl + (int)Math.Ceiling(elapsed / curLength * pbw);
					int num4 = (int)Math.Ceiling((lastElapsed - elapsed) / curLength * pbw);
					win32.BitBlt(hdc, nXSrc2, pbt, num4, pbh, hdc3, nXSrc2, pbt, win32.TernaryRasterOperations.SRCCOPY);
					win32.BitBlt(hdc2, nXSrc2, pbt, num4, pbh, hdc4, nXSrc2, pbt, win32.TernaryRasterOperations.SRCCOPY);
					ReleaseHdc(ref picOff, 2);
					ReleaseHdc(ref _picOff, 5);
					ReleaseHdc(ref picBg, 0);
					ReleaseHdc(ref _picBg, 8);
				}
				else if (elapsed > curLength && curLength > 0.0)
				{
					int num5 = FindForm("curpls");
					if (num5 >= 0)
					{
						if (plsIndex + 1 < forms[num5].menu.MenuList.Count)
						{
							PlaylistSeek(1);
						}
						else
						{
							forms[0].PlayStopped();
						}
					}
					else
					{
						forms[0].PlayStopped();
					}
				}
				lastElapsed = elapsed;
			}
			else
			{
				PrintLabel("label", "curpos", "00:00");
			}
			PrintLabel("label", "time", DateTime.Now.ToString(settings[15]));
			PrintLabel("label", "date", DateTime.Now.ToString(settings[16]));
		}

		private void frmSkin_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (formName == "main" || formName == "flash")
			{
				pMplayer.Kill();
			}
		}

		private void StartPlaylists()
		{
			menu.MenuList.Clear();
			SongInfo songInfo = default(SongInfo);
			songInfo.Title = "(Current Playlist)";
			songInfo.Filename = "(Current Playlist)";
			menu.MenuList.Add(songInfo);
			DirectoryInfo directoryInfo = new DirectoryInfo("playlists");
			FileInfo[] files = directoryInfo.GetFiles("*.fpl");
			foreach (FileInfo fileInfo in files)
			{
				songInfo.Title = fileInfo.Name.Substring(0, fileInfo.Name.Length - 4);
				songInfo.Filename = fileInfo.FullName;
				menu.MenuList.Add(songInfo);
			}
			menu.DisplayMenu(0, "{TITLE}");
		}

		private void StartPlsEdit(string filename)
		{
			fnPlaylist = filename;
			menu.MenuList.Clear();
			string fileFromPath = frmSkin.GetFileFromPath(filename);
			if (fileFromPath.IndexOf('.') > -1)
			{
				fileFromPath = fileFromPath.Substring(0, fileFromPath.Length - 4);
			}
			PrintLabel("label", "title", fileFromPath);
			if (filename == "(Current Playlist)")
			{
				int index = FindForm("curpls");
				menu.MenuList = (ArrayList)forms[index].menu.MenuList.Clone();
			}
			else
			{
				StreamReader streamReader = new StreamReader(filename);
				while (streamReader.Peek() > -1)
				{
					menu.MenuList.Add(Library.AllSongs[Convert.ToInt32(streamReader.ReadLine())]);
				}
				streamReader.Close();
			}
			menu.DisplayMenu(0, "{ARTIST} - {TITLE}");
		}

		public int findPic(string name)
		{
			for (int i = 0; i < numPicBoxes; i++)
			{
				if (Convert.ToString(picBox[i].Tag) == name)
				{
					return i;
				}
			}
			return -1;
		}

		private void PlaylistSeek(int cuanto)
		{
			if (!readyToPlay)
			{
				return;
			}
			int form = FindForm("curpls");
			if (plsIndex + cuanto == forms[form].menu.MenuList.Count || plsIndex + cuanto < 0)
			{
				return;
			}
			plsIndex += cuanto;
			if (plsIndex >= forms[form].menu.menuStart + forms[form].menu.displayItems || plsIndex <= forms[form].menu.menuStart)
			{
				forms[form].menu.DisplayMenu(plsIndex);
			}
			int item = plsIndex - forms[form].menu.menuStart + 1;
			foreach (ObjectInfo button in forms[form].skinInfo)
			{
				if (button.Type == "button" && button.Action == "menu" + item)
				{
					forms[form].PaintMouseDown(button);
					break;
				}
			}
			forms[form].ParseClick(CreateArray("menu" + item), 0);
		}

		public void Play(string fileName)
		{
			if (readyToPlay)
			{
				forms[0].PrintLabel("label", "artist", "");
				if (fileName == "dvd://")
				{
					forms[0].PrintLabel("label", "title", "DVD Playback");
					forms[0].marquee.ChangeMarquee("DVD Playback", false);
				}
				else
				{
					forms[0].PrintLabel("label", "title", fileName);
					forms[0].marquee.ChangeMarquee(fileName, false);
				}
				curIndex = -1;
				forms[0].ParseClick(CreateArray("rating"), 0);
				forms[0].PrintLabel("label", "album", "");
				forms[0].PrintLabel("label", "totalplays", "");
				forms[0].PlayStopped();
				readyToPlay = false;
				SWMplayer.Write("loadfile \"" + fileName.Replace("\\", "\\\\") + "\"\nget_time_length\n");
			}
		}

		public void Play(SongInfo menuitem, int index)
		{
			if (!readyToPlay)
			{
				return;
			}
			forms[0].PlayStopped();
			isVideo = false;
			string filename = menuitem.Filename;
			if (menuitem.Index > -1)
			{
				int index2 = menuitem.Index;
				SongInfo value = (SongInfo)Library.AllSongs[index2];
				curPlays = ++value.Plays;
				forms[0].PrintLabel("label", "totalplays", "Total Plays:  " + curPlays);
				curTitle = value.Title;
				forms[0].PrintLabel("label", "title", value.Title);
				curArtist = value.Artist;
				forms[0].PrintLabel("label", "artist", value.Artist);
				curAlbum = value.Album;
				forms[0].PrintLabel("label", "album", value.Album);
				Library.AllSongs[index2] = value;
				UpdateLibrary(index2, "p", value.Plays.ToString().PadLeft(5, '0'));
				curIndex = index2;
				foreach (ObjectInfo item in forms[0].skinInfo)
				{
					if (item.Action == "rating")
					{
						forms[0].PaintMouseDown(item, (int)(item.Width / 100.0 * Convert.ToInt32(value.Rating)), -1);
						break;
					}
				}
			}
			else
			{
				forms[0].PrintLabel("label", "totalplays", "");
				curTitle = menuitem.Title;
				forms[0].PrintLabel("label", "title", menuitem.Title);
				curArtist = menuitem.Artist;
				forms[0].PrintLabel("label", "artist", menuitem.Artist);
				curAlbum = menuitem.Album;
				forms[0].PrintLabel("label", "album", menuitem.Album);
			}
			curFile = filename;
			readyToPlay = false;
			forms[0].marquee.ChangeMarquee(curArtist + " - " + curTitle, true);
			SWMplayer.Write("loadfile \"" + filename.Replace("\\", "\\\\") + "\"\nget_time_length\n");
			plsIndex = index;
		}

		public void PlayStopped()
		{
			ObjectInfo objInfo = FakeObject();
			objInfo.ButtonClass = GetButtonByAction(skinInfo, "play").ButtonClass;
			PaintMouseDown(objInfo, -2, -1);
			objInfo.ButtonClass = GetButtonByAction(skinInfo, "visual").ButtonClass;
			PaintMouseDown(objInfo, -2, -1);
			isPlaying = false;
			isVideo = false;
			curArtist = "";
			curTitle = "";
			curAlbum = "";
			elapsed = 0.0;
			forms[FindForm("visual")].Visible = false;
			IntPtr hdc = GetHdc(ref picBg, 0);
			IntPtr hdc2 = GetHdc(ref _picBg, 8);
			IntPtr hdc3 = GetHdc(ref picOff, 2);
			IntPtr hdc4 = GetHdc(ref _picOff, 5);
			int nXSrc = pbl + (int)Math.Ceiling(elapsed / curLength * pbw);
			int num = (int)Math.Ceiling((lastElapsed - elapsed) / curLength * pbw);
			win32.BitBlt(hdc, nXSrc, pbt, num, pbh, hdc3, nXSrc, pbt, win32.TernaryRasterOperations.SRCCOPY);
			win32.BitBlt(hdc2, nXSrc, pbt, num, pbh, hdc4, nXSrc, pbt, win32.TernaryRasterOperations.SRCCOPY);
			ReleaseHdc(ref picOff, 2);
			ReleaseHdc(ref _picOff, 5);
			ReleaseHdc(ref picBg, 0);
			ReleaseHdc(ref _picBg, 8);
			PrintLabel("label", "curpos", "00:00");
		}

		private string GetUrl(string url)
		{
			try
			{
				HttpWebResponse httpWebResponse = (HttpWebResponse)WebRequest.Create(url).GetResponse();
				Stream responseStream = httpWebResponse.GetResponseStream();
				StreamReader streamReader = new StreamReader(responseStream);
				string result = streamReader.ReadToEnd();
				streamReader.Close();
				httpWebResponse.Close();
				return result;
			}
			catch
			{
				return "";
			}
		}

		private void ShowFreeway(object o, MouseEventArgs e)
		{
			forms[0].Show();
			Dispose();
		}

		private void RebootHandler(object o, EventArgs e)
		{
			if (handlerArgs[0] == "yes")
			{
				Process process = new Process();
				process.StartInfo.FileName = "shutdown";
				process.StartInfo.Arguments = "-r -t 1";
				process.Start();
			}
		}

		private void HibHandler(object o, EventArgs e)
		{
			if (handlerArgs[0] == "yes")
			{
				Process process = new Process();
				process.StartInfo.FileName = "rundll32";
				process.StartInfo.Arguments = "powrprof.dll,SetSuspendState";
				process.Start();
			}
		}

		private void NewPlsHandler(object o, EventArgs e)
		{
			if (handlerArgs[0] == "keyok")
			{
				forms[FindForm("osk")].Hide();
				forms[FindForm("osk")].PrintLabel("label", "input", "");
				if (oskEntry != "")
				{
					StreamWriter streamWriter = new StreamWriter("playlists/" + oskEntry + ".fpl");
					streamWriter.Close();
					StartPlaylists();
				}
				oskEntry = "";
			}
		}

		private void LockHandler(object o, EventArgs e)
		{
			if (handlerArgs[0] == "keyok")
			{
				forms[FindForm("osk")].Hide();
				forms[FindForm("osk")].PrintLabel("label", "input", "");
				if (lockPassword == "")
				{
					lockPassword = oskEntry;
				}
				else if (oskEntry == lockPassword)
				{
					lockPassword = "";
				}
				oskEntry = "";
			}
		}

		private void SearchHandler(object o, EventArgs e)
		{
			if (handlerArgs[0] == "keyok")
			{
				int index = 0;
				forms[FindForm("osk")].Hide();
				forms[FindForm("osk")].PrintLabel("label", "input", "");
				int num = frmSkin.SpawnForm("results", this);
				forms[num].PrintLabel("label", "title", "Matches for \"" + oskEntry + "\"");
				forms[num].menu.MenuList.Clear();
				oskEntry = oskEntry.ToLower();
				foreach (SongInfo songInfo in menu.MenuList)
				{
					if (FormatItem(songInfo, menu.lastFormat).ToLower().Contains(oskEntry))
					{
						SongInfo match = songInfo;
						match.Index = index;
						forms[num].menu.MenuList.Add(match);
					}
					index++;
				}
				oskEntry = "";
				forms[num].menu.DisplayMenu(0, menu.lastFormat);
			}
		}

		private void QuitHandler(object o, EventArgs e)
		{
			if (handlerArgs[0] == "yes")
			{
				pMplayer.OutputDataReceived -= OutputDataReceived;
				SWMplayer.Write("quit\n");
				StreamWriter streamWriter = new StreamWriter("resume.fpl");
				foreach (SongInfo song in forms[FindForm("curpls")].menu.MenuList)
				{
					streamWriter.Write(song.Index + "\n");
				}
				streamWriter.Close();
				Application.ExitThread();
			}
		}

		private void StartMovies()
		{
			menu.MenuList.Clear();
			PrintLabel("label", "title", "Theaters");
			if (!File.Exists("movies.ini"))
			{
				frmSkin.OKBox("Could not find movies.ini!");
				return;
			}
			StreamReader streamReader = new StreamReader("movies.ini");
			SongInfo songInfo = default(SongInfo);
			while (streamReader.Peek() != -1)
			{
				string text = streamReader.ReadLine();
				int num = text.IndexOf(',');
				if (num == -1)
				{
					continue;
				}
				songInfo.Rating = text.Substring(num + 1);
				songInfo.Artist = text.Substring(0, num);
				menu.MenuList.Add(songInfo);
			}
			menu.DisplayMenu(0, "{ARTIST}");
			streamReader.Close();
		}

		private void ScrollPictures(int start)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(picturePath);
			ArrayList arrayList = new ArrayList();
			foreach (string searchPattern in settings[14].Split(CreateArray(";"), StringSplitOptions.RemoveEmptyEntries))
			{
				FileInfo[] files = directoryInfo.GetFiles(searchPattern, SearchOption.TopDirectoryOnly);
				foreach (FileInfo fileInfo in files)
				{
					arrayList.Add(fileInfo.FullName);
				}
			}
			if ((start >= arrayList.Count && start > 0) || start < 0)
			{
				return;
			}
			if (arrayList.Count == 0)
			{
				PrintLabel("label", "page", "0/0");
			}
			else
			{
				PrintLabel("label", "page", start / numPicBoxes + 1 + "/" + Math.Ceiling((double)arrayList.Count / numPicBoxes));
			}
			int num = start;
			while (num - start < numPicBoxes && num < arrayList.Count)
			{
				picBox[num - start].ImageLocation = null;
				picBox[num - start].ImageLocation = (string)arrayList[num];
				num++;
			}
			while (num - start < numPicBoxes)
			{
				picBox[num - start].ImageLocation = null;
				picBox[num - start].Image = null;
				num++;
			}
			menuStart = start;
		}

		private void timer3_Tick(object sender, EventArgs e)
		{
			volume += volDirection * Convert.ToInt32(settings[12]);
			int num = 128;
			if (volume > num)
			{
				volume = num;
			}
			else if (volume < 0)
			{
				volume = 0;
			}
			forms[0].marquee.ChangeMarquee("Volume: " + Math.Round(volume / (num / 100.0)) + "%", true);
			SWMplayer.Write("volume " + volume + " 1\n");
		}

		private void ShowAlbum()
		{
			if (!Directory.Exists(curPath))
			{
				frmSkin.OKBox("The specified picture path does not exist.");
				return;
			}
			int num = SpawnForm("pictures", this);
			string[] array = curPath.Split(Path.DirectorySeparatorChar);
			forms[num].PrintLabel("label", "title", array[array.GetUpperBound(0)]);
			forms[num].picturePath = curPath;
			forms[num].ScrollPictures(0);
		}

		private void frmSkin_MouseUp(object sender, MouseEventArgs e)
		{
			if (menu != null)
			{
				menu.tmrScroll.Enabled = false;
			}
			if (timer3.Enabled)
			{
				timer3.Enabled = false;
				forms[0].marquee.ChangeMarquee(marquee.lastMarqueeText, false);
				ObjectInfo objInfo = FakeObject();
				objInfo.ButtonClass = GetButtonByAction(skinInfo, "volup").ButtonClass;
				PaintMouseDown(objInfo);
			}
		}

		private void PaintMouseDown(ObjectInfo info)
		{
			PaintMouseDown(info, -1, -1);
		}

		private void PaintMouseDown(ObjectInfo info, int cWidth, int cHeight)
		{
			tmrRepaint.Enabled = true;
			if (!info.highlightMouseDown && cWidth > -2)
			{
				return;
			}
			if (lastClick[info.ButtonClass].Action != info.Action || info.buttonToggleable || info.Action == "rating")
			{
				bool flag = false;
				ObjectInfo value;
				if (info.Index > -1)
				{
					value = (ObjectInfo)skinInfo[info.Index];
				}
				else
				{
					value = info;
				}
				if (!info.buttonToggleable && info.Index > -1)
				{
					value.buttonDown = true;
					info.buttonDown = true;
					skinInfo[info.Index] = value;
				}
				if (cWidth < 0)
				{
					cWidth = info.Width;
				}
				if (cHeight < 0)
				{
					cHeight = info.Height;
				}
				if (!info.buttonToggleable || !info.buttonDown)
				{
					flag = info.buttonToggleable;
				}
				if (!flag && lastClick[info.ButtonClass].Index > -1 && (!info.buttonToggleable || (info.buttonToggleable && info.buttonDown)))
				{
					PaintMouseUp(lastClick[info.ButtonClass].Index);
				}
				if (!info.buttonToggleable || !info.buttonDown)
				{
					value.buttonDown = true;
					info.buttonDown = true;
					if (info.Index > -1)
					{
						skinInfo[info.Index] = value;
					}
					IntPtr hdc = GetHdc(ref picBg, 0);
					IntPtr hdc2 = GetHdc(ref picDown, 1);
					win32.BitBlt(hdc, info.Left, info.Top, cWidth, cHeight, hdc2, info.Left, info.Top, win32.TernaryRasterOperations.SRCCOPY);
					ReleaseHdc(ref picBg, 0);
					ReleaseHdc(ref picDown, 1);
					IntPtr hdc3 = GetHdc(ref _picDown, 4);
					IntPtr hdc4 = GetHdc(ref _picBg, 8);
					win32.BitBlt(hdc4, info.Left, info.Top, cWidth, cHeight, hdc3, info.Left, info.Top, win32.TernaryRasterOperations.SRCCOPY);
					ReleaseHdc(ref _picBg, 8);
					ReleaseHdc(ref _picDown, 4);
				}
				Redraw();
				lastClick[info.ButtonClass] = info;
				iLastMM = info.Index;
			}
		}

		public void PaintMouseMoveOff(byte buttonClass)
		{
			ObjectInfo objInfo = FakeObject();
			objInfo.ButtonClass = buttonClass;
			PaintMouseMove(objInfo);
		}

		public void PaintMouseUp(int objIndex)
		{
			ObjectInfo value = (ObjectInfo)skinInfo[objIndex];
			value.buttonDown = false;
			skinInfo[objIndex] = value;
			IntPtr hdc = GetHdc(ref picOff, 2);
			IntPtr hdc2 = GetHdc(ref picBg, 0);
			win32.BitBlt(hdc2, value.Left, value.Top, value.Width, value.Height, hdc, value.Left, value.Top, win32.TernaryRasterOperations.SRCCOPY);
			ReleaseHdc(ref picBg, 0);
			ReleaseHdc(ref picOff, 2);
			IntPtr hdc3 = GetHdc(ref _picOff, 5);
			IntPtr hdc4 = GetHdc(ref _picBg, 8);
			win32.BitBlt(hdc4, value.Left, value.Top, value.Width, value.Height, hdc3, value.Left, value.Top, win32.TernaryRasterOperations.SRCCOPY);
			ReleaseHdc(ref _picBg, 8);
			ReleaseHdc(ref _picOff, 5);
		}

		private void ShiftKeys()
		{
			if (!capsLock)
			{
				shifted = !shifted;
				char[] array = (!shifted) ? keys1 : keys2;
				foreach (ObjectInfo objectInfo in skinInfo)
				{
					if (objectInfo.Type == "label" && objectInfo.Name != null && objectInfo.Name.StartsWith("key "))
					{
						ObjectInfo lbl = objectInfo;
						lbl.Caption = array[Convert.ToInt32(objectInfo.Name.Substring(4))].ToString();
						PrintLabel(lbl, 0, wrap: false);
					}
				}
				Redraw();
			}
		}

		private void frmSkin_Shown(object sender, EventArgs e)
		{
			if (activateAlbum)
			{
				forms[FindForm("pictures")].Activate();
				forms[FindForm("pictures")].BringToFront();
				activateAlbum = false;
			}
			if (!spawn)
			{
				Hide();
			}
			if (formName == "main")
			{
				PrintLabel("label", "artist", "Freeway Ultra");
				PrintLabel("label", "album", versionString + " Release");
				PrintLabel("label", "totalplays", "Version " + major + "." + minor + "." + build);
				if (!File.Exists("library.xml"))
				{
					frmSkin.YesOrNo("Would you like to generate the music library?", GenerateHandler);
				}
				else if (!string.IsNullOrEmpty(settings[19]))
				{
					ParseClick(settings[19].Split(CreateArray(" "), StringSplitOptions.None), -1);
				}
			}
		}

		private void tmrRepaint_Tick(object sender, EventArgs e)
		{
			ObjectInfo objectInfo = ((iLastMM == -1) ? FakeObject() : ((ObjectInfo)skinInfo[iLastMM]));
			if (objectInfo.Type != null && objectInfo.Action != "rating")
			{
				if (!objectInfo.buttonDown)
				{
					IntPtr hdc = GetHdc(ref picOff, 2);
					IntPtr hdc2 = GetHdc(ref picBg, 0);
					win32.BitBlt(hdc2, objectInfo.Left, objectInfo.Top, objectInfo.Width, objectInfo.Height, hdc, objectInfo.Left, objectInfo.Top, win32.TernaryRasterOperations.SRCCOPY);
					ReleaseHdc(ref picBg, 0);
					ReleaseHdc(ref picOff, 2);
					IntPtr hdc3 = GetHdc(ref _picOff, 5);
					IntPtr hdc4 = GetHdc(ref _picBg, 8);
					win32.BitBlt(hdc4, objectInfo.Left, objectInfo.Top, objectInfo.Width, objectInfo.Height, hdc3, objectInfo.Left, objectInfo.Top, win32.TernaryRasterOperations.SRCCOPY);
					ReleaseHdc(ref _picBg, 8);
					ReleaseHdc(ref _picOff, 5);
				}
				else
				{
					IntPtr hdc5 = GetHdc(ref picDown, 1);
					IntPtr hdc6 = GetHdc(ref picBg, 0);
					win32.BitBlt(hdc6, objectInfo.Left, objectInfo.Top, objectInfo.Width, objectInfo.Height, hdc5, objectInfo.Left, objectInfo.Top, win32.TernaryRasterOperations.SRCCOPY);
					ReleaseHdc(ref picBg, 0);
					ReleaseHdc(ref picDown, 1);
					IntPtr hdc7 = GetHdc(ref _picDown, 4);
					IntPtr hdc8 = GetHdc(ref _picBg, 8);
					win32.BitBlt(hdc8, objectInfo.Left, objectInfo.Top, objectInfo.Width, objectInfo.Height, hdc7, objectInfo.Left, objectInfo.Top, win32.TernaryRasterOperations.SRCCOPY);
					ReleaseHdc(ref _picDown, 4);
					ReleaseHdc(ref _picBg, 8);
				}
			}
			tmrRepaint.Enabled = false;
		}

		public static string GetAlbumArt(string artist, string album, string fileName)
		{
			if (fileName != null)
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(GetPathFromFile(fileName));
				FileInfo[] files = directoryInfo.GetFiles("*.jpg");
				if (files.GetUpperBound(0) > -1)
				{
					return files[0].FullName;
				}
			}
			if (artist == "" || album == "" || album == "Unknown Album")
			{
				return "skins/" + settings[0] + "/defaultalbumart.jpg";
			}
			artist = artist.ToUpper();
			album = album.ToUpper();
			string text = "";
			foreach (char c in artist.ToCharArray())
			{
				if ((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
				{
					text += c;
				}
				else
				{
					text = string.Concat(text, "_");
				}
			}
			text = string.Concat(text, "_-_");
			foreach (char c in album.ToCharArray())
			{
				if (c >= 'A' && c <= 'Z')
				{
					text = string.Concat(text, c);
				}
				else
				{
					text = string.Concat(text, " ");
				}
			}
			if (File.Exists("albumart/" + text + ".jpg"))
			{
				return "albumart/" + text + ".jpg";
			}
			if (!frmSkin.HasInternet())
			{
				return "skins/" + settings[0] + "/defaultalbumart.jpg";
			}
			string text2 = "";
			try
			{
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri("http://webservices.amazon.com/onca/xml?Service=AWSECommerceService&ItemPage=1&SearchIndex=Music&SubscriptionId=YOUR_SUBSCRIPTION_ID&Version=2006-11-08&ResponseGroup=Images&Operation=ItemSearch&Artist=" + Uri.EscapeDataString(artist) + "&Title=" + Uri.EscapeDataString(album)));
				HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream());
				text2 = streamReader.ReadToEnd();
				streamReader.Close();
				httpWebResponse.Close();
			}
			catch
			{
				return "skins/" + settings[0] + "/defaultalbumart.jpg";
			}
			if (text2.IndexOf(".jpg") == -1)
			{
				return "skins/" + settings[0] + "/defaultalbumart.jpg";
			}
			int num = text2.IndexOf("<ASIN>");
			text2 = text2.Substring(num + 6, 10);
			try
			{
				WebClient webClient = new WebClient();
				webClient.DownloadFile("http://ec1.images-amazon.com/images/P/" + text2 + ".01._AA240_SCLZZZZZZZ_.jpg", "albumart/" + text + ".jpg");
			}
			catch
			{
				return "skins/" + settings[0] + "/defaultalbumart.jpg";
			}
			return "albumart/" + text + ".jpg";
		}

		public static ObjectInfo FakeObject()
		{
			return new ObjectInfo
			{
				Left = 0,
				Top = 0,
				Width = 0,
				Height = 0,
				ButtonClass = 0,
				Action = "",
				Index = -1,
				buttonToggleable = false
			};
		}

		public static string FormatItem(SongInfo tmp, string format)
		{
			string text = format;
			text = text.Replace("{TITLE}", tmp.Title);
			text = text.Replace("{ARTIST}", tmp.Artist);
			return text.Replace("{ALBUM}", tmp.Album);
		}

		public static int CheckAuto(string s)
		{
			if (s == "auto")
			{
				return -1;
			}
			return Convert.ToInt32(s);
		}

		public static void UpdateLibrary(int iLib, string attribute, string value)
		{
			XmlDocument xmlDocument = new XmlDocument();
			StreamReader streamReader = new StreamReader("library.xml");
			xmlDocument.Load(streamReader);
			XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//s");
			xmlNodeList[iLib].Attributes[attribute].Value = value;
			xmlDocument.PreserveWhitespace = true;
			streamReader.Close();
			XmlTextWriter xmlTextWriter = new XmlTextWriter("library.xml", Encoding.ASCII);
			xmlDocument.WriteTo(xmlTextWriter);
			xmlTextWriter.Close();
		}

		public static void GPSFullScreen()
		{
			int index = FindForm("gps");
			forms[index].Left = 0;
			forms[index].Top = 0;
			forms[index].Width = forms[0].Width;
			forms[index].Height = forms[0].Height;
			win32.MoveWindow(GPSWindow, 0, 0, forms[0].Width, forms[0].Height, true);
			ClipWindow((IntPtr)GPSWindow, ScaleX(2), ScaleY(62), ScaleX(65), ScaleY(65), forms[0].Width, forms[0].Height);
		}

		public static ArrayList GetSkinInfo(string frmName, out int menuItems, ref ObjectInfo lblMarquee, ref ObjectInfo btnProgressBar, ref ObjectInfo posn)
		{
			int num = -1;
			menuItems = 0;
			ArrayList arrayList = new ArrayList();
			XmlTextReader xmlTextReader = new XmlTextReader("skins/" + settings[0] + "/skin.xml");
			bool flag = false;
			while (xmlTextReader.Read())
			{
				if (xmlTextReader.Name == "form" && xmlTextReader.GetAttribute("name") == frmName)
				{
					flag = true;
					if (xmlTextReader.GetAttribute("left") == null)
					{
						posn.Left = -1;
						posn.Top = -1;
					}
					else
					{
						posn.Left = Convert.ToInt32(xmlTextReader.GetAttribute("left"));
						posn.Top = Convert.ToInt32(xmlTextReader.GetAttribute("top"));
					}
					xmlTextReader.Read();
				}
				else if (xmlTextReader.NodeType == XmlNodeType.EndElement && flag)
				{
					break;
				}
				if (xmlTextReader.Name != "")
				{
					if (flag)
					{
						ObjectInfo objectInfo = default(ObjectInfo);
						objectInfo.Type = xmlTextReader.Name;
						objectInfo.Name = xmlTextReader.GetAttribute("name");
						objectInfo.Left = Convert.ToInt32(xmlTextReader.GetAttribute("left"));
						objectInfo.Top = Convert.ToInt32(xmlTextReader.GetAttribute("top"));
						objectInfo.Width = CheckAuto(xmlTextReader.GetAttribute("width"));
						objectInfo.Height = CheckAuto(xmlTextReader.GetAttribute("height"));
						objectInfo.dirHighlight = xmlTextReader.GetAttribute("highlight") == "vertical";
						objectInfo.buttonDown = false;
						if (xmlTextReader.Name == "label" || xmlTextReader.Name == "marquee")
						{
							objectInfo.Name = xmlTextReader.GetAttribute("name");
							objectInfo.Caption = xmlTextReader.GetAttribute("caption");
							FontStyle fontStyle = FontStyle.Regular;
							if (xmlTextReader.GetAttribute("bold") == "yes")
							{
								fontStyle = FontStyle.Bold;
							}
							if (xmlTextReader.GetAttribute("italics") == "yes")
							{
								fontStyle |= FontStyle.Italic;
							}
							if (xmlTextReader.GetAttribute("underline") == "yes")
							{
								fontStyle |= FontStyle.Underline;
							}
							objectInfo.Font = new Font(new FontFamily(xmlTextReader.GetAttribute("font")), Convert.ToInt32(xmlTextReader.GetAttribute("size")), fontStyle);
							int red = int.Parse(xmlTextReader.GetAttribute("color").Substring(0, 2), NumberStyles.HexNumber);
							int green = int.Parse(xmlTextReader.GetAttribute("color").Substring(2, 2), NumberStyles.HexNumber);
							int blue = int.Parse(xmlTextReader.GetAttribute("color").Substring(4, 2), NumberStyles.HexNumber);
							objectInfo.Brush = new SolidBrush(Color.FromArgb(red, green, blue));
							if (xmlTextReader.GetAttribute("align") == "right")
							{
								objectInfo.Align = 1;
							}
							else if (xmlTextReader.GetAttribute("align") == "center")
							{
								objectInfo.Align = 2;
							}
							else
							{
								objectInfo.Align = 0;
							}
							if (objectInfo.Type == "marquee")
							{
								lblMarquee = objectInfo;
							}
						}
						else if (xmlTextReader.Name == "button")
						{
							objectInfo.Action = xmlTextReader.GetAttribute("action");
							objectInfo.ButtonClass = Convert.ToByte(xmlTextReader.GetAttribute("class"));
							objectInfo.highlightMouseDown = xmlTextReader.GetAttribute("mousedown") != "no";
							objectInfo.highlightMouseOver = xmlTextReader.GetAttribute("mouseover") != "no";
							if (objectInfo.Action.StartsWith("menu"))
							{
								menuItems++;
							}
							else if (objectInfo.Action == "progressbar")
							{
								btnProgressBar = objectInfo;
							}
							else if (objectInfo.Type == "marquee")
							{
								lblMarquee = objectInfo;
							}
							objectInfo.buttonToggleable = Convert.ToBoolean(xmlTextReader.GetAttribute("toggleable"));
						}
						objectInfo.Index = ++num;
						arrayList.Add(objectInfo);
					}
				}
			}
			xmlTextReader.Close();
			return arrayList;
		}

		public static void ShowSongInfo(SongInfo o)
		{
			MessageBox.Show(o.Artist + "\n" + o.Title + "\n" + o.Album);
		}

		public static void ShowObjectInfo(ObjectInfo o)
		{
			MessageBox.Show("Type: " + o.Type + "\nName: " + o.Name + "\nAction: " + o.Action + "\nLeft: " + o.Left.ToString() + "\nTop: " + o.Top.ToString() + "\nWidth: " + o.Width.ToString() + "\nHeight: " + o.Height.ToString() + "\nAlign: " + o.Align.ToString() + "\nbuttonDown: " + o.buttonDown.ToString());
		}

		public static int ScaleX(int pixels)
		{
			return (int)(xMult * pixels);
		}

		public static int ScaleY(int pixels)
		{
			return (int)(yMult * pixels);
		}

		public static int DeScaleX(int pixels)
		{
			return (int)(pixels / xMult);
		}

		public static int DeScaleY(int pixels)
		{
			return (int)(pixels / yMult);
		}

		public static void PositionForm(frmSkin frm)
		{
			if (frm.Width > content[2] && frm.Height > content[3])
			{
				frm.Left = (forms[0].Width - frm.Width) / 2;
				frm.Top = (forms[0].Height - frm.Height) / 2;
			}
			else
			{
				frm.Left = content[0] + (content[2] - frm.Width) / 2;
				frm.Top = content[1] + (content[3] - frm.Height) / 2;
			}
		}

		public static void OKBox(string message)
		{
			frmSkin frmSkin = new frmSkin("okbox");
			frmSkin.Show();
			frmSkin.PrintLabel("label", "message", message, 0, wrap: true);
		}

		public static string GetPathFromFile(string fullFileName)
		{
			string[] array = fullFileName.Split(CreateArray(Path.DirectorySeparatorChar.ToString()), StringSplitOptions.None);
			return string.Join(Path.DirectorySeparatorChar.ToString(), array, 0, array.GetUpperBound(0));
		}

		public static string GetFileFromPath(string fullFileName)
		{
			string[] array = fullFileName.Split(CreateArray(Path.DirectorySeparatorChar.ToString()), StringSplitOptions.None);
			return array[array.GetUpperBound(0)];
		}

		public static void GenerateLibrary()
		{
			if (!Directory.Exists(settings[2]))
			{
				OKBox("The music path specified does not exist");
				return;
			}
			DirectoryInfo directoryInfo = new DirectoryInfo(settings[2]);
			int scanned = 0;
			int total = 0;
			frmSkin wait = new frmSkin("wait");
			wait.Show();
			wait.PrintLabel("label", "title", "Checking for new files ...");
			TimeSpan timeSpan = DateTime.UtcNow - new DateTime(2006, 12, 6, 17, 29, 30);
			int timeSinceLibGen = (int)timeSpan.TotalSeconds;
			SongInfo songInfo = default(SongInfo);
			bool exists = File.Exists("library.xml");
			XmlDocument xd = new XmlDocument();
			if (!exists)
			{
				StreamWriter streamWriter = new StreamWriter("library.xml", append: true);
				streamWriter.WriteLine("<!-- Do not edit this file!  Seriously, you'll ruin everything. --><library version=\"" + build + "\"></library>");
				streamWriter.Close();
			}
			StreamReader streamReader = new StreamReader("library.xml");
			xd.Load(streamReader);
			foreach (string searchPattern in settings[8].Split(CreateArray(";"), StringSplitOptions.RemoveEmptyEntries))
			{
				FileInfo[] files = directoryInfo.GetFiles(searchPattern, SearchOption.AllDirectories);
				total += files.GetUpperBound(0) + 1;
				foreach (FileInfo fileInfo in files)
				{
					string[] tags = CreateArray("", "", "", "", "");
					wait.PrintLabel("label", "progress", "Scanning " + ++scanned + " of " + total + " songs ...");
					bool known = false;
					foreach (SongInfo song in Library.AllSongs)
					{
						if (song.Filename == fileInfo.FullName)
						{
							known = true;
							break;
						}
					}
					if (!known)
					{
						if (fileInfo.Extension == ".mp3")
						{
							tags = ReadID3Tag(fileInfo.FullName);
						}
						else if (fileInfo.Extension == ".ogg")
						{
							tags = ReadOggTag(fileInfo.FullName);
						}
						else if (fileInfo.Extension == ".wma")
						{
							tags = ReadWMATag(fileInfo.FullName);
						}
						else if (fileInfo.Extension == ".m4a")
						{
							tags = ReadM4ATag(fileInfo.FullName);
						}
						if (tags[0] == "")
						{
							tags[0] = fileInfo.Name;
						}
						if (tags[1] == "")
						{
							tags[1] = "Unknown Artist";
						}
						if (tags[2] == "")
						{
							tags[2] = "Orphaned";
						}
						if (tags[3] == "")
						{
							tags[3] = "0";
						}
						if (tags[4] == "")
						{
							tags[4] = "*";
						}
						songInfo.Filename = fileInfo.FullName;
						songInfo.Artist = tags[1];
						songInfo.Album = tags[2];
						songInfo.Title = tags[0];
						songInfo.Rating = "0";
						songInfo.Plays = 0;
						songInfo.Year = tags[4];
						songInfo.Index = Library.AllSongs.Count;
						songInfo.Time = timeSinceLibGen.ToString().PadLeft(9, '0');
						XmlElement xmlElement = xd.CreateElement("s");
						CreateAttribute(ref xd, ref xmlElement, "f", songInfo.Filename);
						CreateAttribute(ref xd, ref xmlElement, "a", songInfo.Artist);
						CreateAttribute(ref xd, ref xmlElement, "l", songInfo.Album);
						CreateAttribute(ref xd, ref xmlElement, "t", songInfo.Title);
						CreateAttribute(ref xd, ref xmlElement, "y", songInfo.Year);
						CreateAttribute(ref xd, ref xmlElement, "r", "000");
						CreateAttribute(ref xd, ref xmlElement, "p", "00000");
						CreateAttribute(ref xd, ref xmlElement, "i", songInfo.Time.PadLeft(9, '0'));
						xd.DocumentElement.AppendChild(xmlElement);
						Library.AllSongs.Add(songInfo);
					}
				}
			}
			streamReader.Close();
			XmlTextWriter xmlTextWriter = new XmlTextWriter("library.xml", Encoding.ASCII);
			xd.WriteTo(xmlTextWriter);
			xmlTextWriter.Close();
			wait.Dispose();
		}

		public static void CreateAttribute(ref XmlDocument xd, ref XmlElement elem, string attrName, string attrValue)
		{
			XmlAttribute xmlAttribute = xd.CreateAttribute(attrName);
			xmlAttribute.Value = attrValue;
			elem.Attributes.Append(xmlAttribute);
		}

		public static string[] ReadID3Tag(string filePath)
		{
			string[] tags = CreateArray(GetFileFromPath(filePath), "Unknown Artist", "", "", "");
			try
			{
				FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				StreamReader streamReader = new StreamReader(fileStream);
				streamReader.BaseStream.Seek(-128L, SeekOrigin.End);
				char[] block = new char[128];
				streamReader.ReadBlock(block, 0, 128);
				string tag = new string(block);
				if (tag.StartsWith("TAG"))
				{
					tags[0] = tag.Substring(3, 29).Replace('\0', ' ').Trim();
					tags[1] = tag.Substring(33, 29).Replace('\0', ' ').Trim();
					tags[2] = tag.Substring(63, 29).Replace('\0', ' ').Trim();
					tags[4] = tag.Substring(93, 4).Replace('\0', ' ').Trim();
					tags[3] = "0";
				}
				else
				{
					for (int i = 0; i < 5; i++)
					{
						tags[i] = "";
					}
				}
				streamReader.Close();
				fileStream.Close();
			}
			catch
			{
			}
			return tags;
		}

		public static string JoinArray(string[] wut)
		{
			string text = "";
			int num = 0;
			foreach (string item in wut)
			{
				text = text + "\n[" + num++ + "] => " + item;
			}
			return text;
		}

		public static void ShowArray(string[] wut)
		{
			MessageBox.Show(JoinArray(wut));
		}

		public static void GenerateHandler(object o, EventArgs e)
		{
			if (handlerArgs[0] == "yes")
			{
				GenerateLibrary();
				library.libFunction = LIBFN_NORMAL;
			}
		}

		public static void YesOrNo(string message, EventHandler eHandler)
		{
			frmSkin frmSkin = new frmSkin("yesorno");
			frmSkin.Show();
			frmSkin.clickHandler = eHandler;
			frmSkin.PrintLabel("label", "message", message, 0, wrap: true);
		}

		public static void OSK(EventHandler eHandler, frmSkin owner)
		{
			int form = SpawnForm("osk", owner);
			forms[form].disposeOnClick = false;
			forms[form].clickHandler = eHandler;
		}

		public static string b64Encode(string str)
		{
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(str);
				return Convert.ToBase64String(bytes);
			}
			catch
			{
				return "RXJyb3I=";
			}
		}

		public static string b64Decode(string str)
		{
			byte[] bytes = Convert.FromBase64String(str);
			return Encoding.UTF8.GetString(bytes);
		}

		public static void PopulateLibrary()
		{
			if (!File.Exists("library.xml"))
			{
				return;
			}
			XmlTextReader xmlTextReader = new XmlTextReader("library.xml");
			SongInfo songInfo = default(SongInfo);
			while (!xmlTextReader.EOF)
			{
				xmlTextReader.Read();
				if (xmlTextReader.Name == "s")
				{
					songInfo.Filename = xmlTextReader.GetAttribute("f");
					songInfo.Artist = xmlTextReader.GetAttribute("a");
					songInfo.Title = xmlTextReader.GetAttribute("t");
					songInfo.Album = xmlTextReader.GetAttribute("l");
					songInfo.Plays = Convert.ToInt32(xmlTextReader.GetAttribute("p"));
					songInfo.Rating = xmlTextReader.GetAttribute("r");
					songInfo.Time = xmlTextReader.GetAttribute("i");
					songInfo.Year = xmlTextReader.GetAttribute("y");
					songInfo.Index = Library.AllSongs.Count;
					Library.AllSongs.Add(songInfo);
				}
			}
			xmlTextReader.Close();
		}

		public static ObjectInfo GetButtonByAction(ArrayList skinInfo, string action)
		{
			foreach (ObjectInfo button in skinInfo)
			{
				if (button.Action == action)
				{
					return button;
				}
			}
			return default(ObjectInfo);
		}

		public static void GetButtonFromXY(int x, int y, ArrayList skinInfo, out ObjectInfo info)
		{
			foreach (ObjectInfo button in skinInfo)
			{
				if (button.Type != "button" || x < button.Left || x > button.Left + button.Width || y < button.Top || y > button.Top + button.Height)
				{
					continue;
				}
				info = button;
				return;
			}
			info = default(ObjectInfo);
		}

		public static int SpawnForm(string formName, frmSkin owner)
		{
			int i;
			for (i = 1; i < 100; i++)
			{
				if (formNames[i] != formName)
				{
					continue;
				}
				forms[i].owner = owner;
				forms[i].Show();
				topWindow = i;
				forms[i].Activate();
				forms[i].BringToFront();
				if (formName == "gps")
				{
					win32.ShowWindow(GPSWindow, 1);
				}
				return i;
			}
			for (i = 1; i < 100; i++)
			{
				if (forms[i] == null)
				{
					break;
				}
			}
			forms[i] = new frmSkin(formName);
			formNames[i] = formName;
			forms[i].owner = owner;
			forms[i].Tag = formName;
			forms[i].Show();
			topWindow = i;
			return i;
		}

		public static string[] SongInfoToArray(SongInfo s)
		{
			return new string[10]
			{
				s.Filename,
				s.Title,
				s.Artist,
				s.Album,
				s.Year,
				null,
				null,
				null,
				null,
				null
			};
		}

		public static string[] CreateArray(params string[] what)
		{
			return what;
		}

		public static int FindForm(string formName)
		{
			int index = 0;
			foreach (string name in formNames)
			{
				if (name == formName)
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		public static string[] ReadM4ATag(string filePath)
		{
			string[] tags = CreateArray(GetFileFromPath(filePath), "Unknown Artist", "", "", "");
			try
			{
				FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				StreamReader streamReader = new StreamReader(fileStream);
				byte[] header = new byte[256];
				fileStream.Read(header, 0, 256);
				int trak = -1;
				for (int i = 2; i < 254; i++)
				{
					if (header[i] != 't' || header[i + 1] != 'r' || header[i + 2] != 'a' || header[i + 3] != 'k')
					{
						continue;
					}
					trak = i - 2;
					break;
				}
				if (trak == -1)
				{
					fileStream.Close();
					return tags;
				}
				int offset = header[trak] * 256 + header[trak + 1];
				char[] block = new char[1024];
				fileStream.Seek(offset, SeekOrigin.Begin);
				streamReader.ReadBlock(block, 0, 1024);
				string text = new string(block);
				text = text.Substring(text.IndexOf("ilst") + 4);
				string[] parts = text.Split(CreateArray(Convert.ToString('\0')), StringSplitOptions.RemoveEmptyEntries);
				tags[3] = "0";
				for (int j = 0; j <= parts.GetUpperBound(0); j++)
				{
					if (parts[j].Length < 4)
					{
						continue;
					}
					if (parts[j].Substring(2).ToLower() == "nam")
					{
						tags[0] = parts[j + 3];
					}
					else if (parts[j].Substring(2).ToLower() == "alb")
					{
						tags[2] = parts[j + 3];
					}
					if (parts[j].Substring(2).ToLower() == "art")
					{
						tags[1] = parts[j + 3];
					}
				}
				fileStream.Close();
				streamReader.Close();
			}
			catch
			{
			}
			return tags;
		}

		private static string JoinCharArray(char[] arr, int start, int end)
		{
			string text = "";
			for (int i = start; i <= end; i += 2)
			{
				text += arr[i];
			}
			return text;
		}

		public static string[] ReadWMATag(string filePath)
		{
			string[] tags = CreateArray(GetFileFromPath(filePath), "Unknown Artist", "", "", "");
			try
			{
				FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				byte[] data = new byte[30];
				fileStream.Read(data, 0, 30);
				if (BitConverter.ToString(data, 0, 16) != "30-26-B2-75-8E-66-CF-11-A6-D9-00-AA-00-62-CE-6C")
				{
					fileStream.Close();
					return tags;
				}
				int objects = BitConverter.ToInt32(data, 24);
				data = new byte[BitConverter.ToInt32(data, 16)];
				fileStream.Seek(0L, SeekOrigin.Begin);
				fileStream.Read(data, 0, data.Length);
				fileStream.Close();
				char[] chars = Encoding.GetEncoding("iso-8859-1").GetChars(data);
				int obj = 30;
				for (int i = 0; i < objects; i++)
				{
					string guid = BitConverter.ToString(data, obj, 16);
					int pos = obj + 24;
					if (guid == "33-26-B2-75-8E-66-CF-11-A6-D9-00-AA-00-62-CE-6C")
					{
						int titleLength = BitConverter.ToUInt16(data, pos);
						int authorLength = BitConverter.ToUInt16(data, pos + 2);
						tags[0] = JoinCharArray(chars, pos + 10, pos + 9 + titleLength).TrimEnd('\0');
						tags[1] = JoinCharArray(chars, pos + 10 + titleLength, pos + 9 + titleLength + authorLength).TrimEnd('\0');
					}
					else if (guid == "40-A4-D0-D2-07-E3-D2-11-97-F0-00-A0-C9-5E-A8-50")
					{
						int descriptors = BitConverter.ToUInt16(data, pos);
						pos += 2;
						for (int j = 0; j < descriptors; j++)
						{
							int nameLength = BitConverter.ToUInt16(data, pos);
							string name = JoinCharArray(chars, pos + 2, pos + 1 + nameLength).TrimEnd('\0');
							pos += 2 + nameLength;
							int valueLength = BitConverter.ToUInt16(data, pos + 2);
							if (name == "WM/AlbumTitle")
							{
								tags[2] = JoinCharArray(chars, pos + 4, pos + 3 + valueLength).TrimEnd('\0');
							}
							else if (name == "WM/Year")
							{
								tags[4] = JoinCharArray(chars, pos + 4, pos + 3 + valueLength).TrimEnd('\0');
							}
							pos += 4 + valueLength;
						}
					}
					obj += (int)BitConverter.ToInt64(data, obj + 16);
				}
				tags[3] = "0";
			}
			catch
			{
			}
			return tags;
		}

		public static string[] ReadOggTag(string filePath)
		{
			string[] tags = CreateArray(GetFileFromPath(filePath), "Unknown Artist", "", "", "");
			try
			{
				FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				StreamReader streamReader = new StreamReader(fileStream);
				char[] block = new char[1024];
				streamReader.ReadBlock(block, 0, block.GetUpperBound(0));
				string header = new string(block);
				int start = header.IndexOf('\u0003' + "vorbis");
				if (start > 0)
				{
					int end = header.IndexOf('\u0005' + "vorbis", start);
					header = header.Substring(start, end - start);
					foreach (string comment in header.Split(CreateArray(Convert.ToString('\0')), StringSplitOptions.RemoveEmptyEntries))
					{
						if (comment.Length < 6)
						{
							continue;
						}
						if (comment.StartsWith("ALBUM=", StringComparison.OrdinalIgnoreCase))
						{
							tags[2] = comment.Substring(6, comment.Length - 7);
						}
						else if (comment.StartsWith("ARTIST=", StringComparison.OrdinalIgnoreCase))
						{
							tags[1] = comment.Substring(7, comment.Length - 8);
						}
						else if (comment.StartsWith("TITLE=", StringComparison.OrdinalIgnoreCase))
						{
							tags[0] = comment.Substring(6, comment.Length - 7);
						}
						else if (comment.StartsWith("DATE=", StringComparison.OrdinalIgnoreCase))
						{
							tags[4] = comment.Substring(5, comment.Length - 6);
						}
					}
					tags[3] = "0";
				}
				else
				{
					for (int j = 0; j < 5; j++)
					{
						tags[j] = "";
					}
				}
				streamReader.Close();
				fileStream.Close();
			}
			catch
			{
			}
			return tags;
		}

		public static bool HasInternet()
		{
			int Description;
			return win32.InternetGetConnectedState(out Description, 0);
		}

		public static void ClipWindow(IntPtr hwnd, int left, int top, int width, int height, int wWidth, int wHeight)
		{
			IntPtr topRgn = win32.CreateRectRgn(0, 0, left + width, top);
			IntPtr region = win32.CreateRectRgn(0, top, left, wHeight);
			IntPtr rightRgn = win32.CreateRectRgn(left + width, 0, wWidth, top + height);
			IntPtr bottomRgn = win32.CreateRectRgn(left, top + height, wWidth, wHeight);
			win32.CombineRegion(region, region, topRgn, 3);
			win32.CombineRegion(region, region, rightRgn, 3);
			win32.CombineRegion(region, region, bottomRgn, 3);
			win32.SetWindowRgn(hwnd, region, true);
			win32.DeleteObject(topRgn);
			win32.DeleteObject(rightRgn);
			win32.DeleteObject(bottomRgn);
		}

		[STAThread]
		private static void Main()
		{
			StreamWriter streamWriter;
			bool flag;
			StreamReader streamReader;
			if (!File.Exists("mplayer/mplayer.exe"))
			{
				MessageBox.Show("Please obtain a copy of mplayer from http://www.mplayerhq.hu/ and place it in a subdirectory called \"mplayer\" within the Freeway directory.");
				return;
			}
			pMplayer = new Process();
			pMplayer.StartInfo.UseShellExecute = false;
			pMplayer.StartInfo.RedirectStandardOutput = true;
			pMplayer.StartInfo.RedirectStandardInput = true;
			pMplayer.StartInfo.FileName = "mplayer/mplayer.exe";
			pMplayer.StartInfo.Arguments = "-noborder  -slave -msglevel all=6 -idle -nokeepaspect";
			pMplayer.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			pMplayer.StartInfo.CreateNoWindow = true;
			pMplayer.Start();
			pMplayer.BeginOutputReadLine();
			SWMplayer = pMplayer.StandardInput;
			readyToPlay = true;
			string[] array = new string[2];
			int num = -1;
			if (!File.Exists("freeway.ini"))
			{
				streamWriter = new StreamWriter("freeway.ini");
				streamWriter.WriteLine("Skin=default\r\nStretchSkin=0\r\n\r\nMusicDir=c:\\media\\music\r\nVideoDir=c:\\media\\videos\r\nPicturesDir=c:\\media\\pictures\r\n\r\nMusicPatterns=*.mp3;*.m4a;*.ogg;*.wav\r\nVideoPatterns=*.avi;*.mpg;*.vob;*.wmv\r\nPicturePatterns=*.jpg;*.tif;*.png;*.bmp\r\n\r\nGPSSoftware=iguidance\r\niGuidanceEXE=c:\\Program Files\\iNav\\iGuidance\\iGuidanceUMPC.exe\r\nFreeDriveEXE=C:\\Program Files\\FreeDrive\\FreeDrive.exe\r\nMapPointEXE=\r\n\r\nZipCode=15068\r\n\r\nAllowAscendFromRoot=1\r\nHideCursor=0\r\nVolumeIncrement=5\r\n\r\nKeys1= 1234567890-=qwertyuiop[]asdfghjkl;'zxcvbnm,./\r\nKeys2= !@#$%^&*()_+QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>?\r\n\r\nTimeFormat=h:mm tt\r\nDateFormat=MM/dd/yyyy");
				streamWriter.Close();
			}
			streamReader = new StreamReader("freeway.ini");
			while (streamReader.Peek() != -1)
			{
				string text = streamReader.ReadLine();
				if (!text.Contains("="))
				{
					continue;
				}
				array[0] = text.Substring(0, text.IndexOf("="));
				array[1] = text.Substring(array[0].Length + 1);
				array[0] = array[0].ToLower();
				flag = true;
				num = -1;
				if (array[0] == "skin")
				{
					flag = false;
					num = 0;
				}
				else if (array[0] == "zipcode")
				{
					num = 1;
				}
				else if (array[0] == "musicdir")
				{
					flag = false;
					num = 2;
				}
				else if (array[0] == "videodir")
				{
					flag = false;
					num = 3;
				}
				else if (array[0] == "iguidanceexe")
				{
					flag = false;
					num = 4;
				}
				else if (array[0] == "freedriveexe")
				{
					flag = false;
					num = 5;
				}
				else if (array[0] == "mappointexe")
				{
					flag = false;
					num = 6;
				}
				else if (array[0] == "gpssoftware")
				{
					num = 7;
				}
				else if (array[0] == "musicpatterns")
				{
					num = 8;
				}
				else if (array[0] == "videopatterns")
				{
					num = 9;
				}
				else if (array[0] == "allowascendfromroot")
				{
					num = 10;
				}
				else if (array[0] == "hidecursor")
				{
					num = 11;
				}
				else if (array[0] == "volumeincrement")
				{
					num = 12;
				}
				else if (array[0] == "picturesdir")
				{
					flag = false;
					num = 13;
				}
				else if (array[0] == "picturepatterns")
				{
					num = 14;
				}
				else if (array[0] == "timeformat")
				{
					flag = false;
					num = 15;
				}
				else if (array[0] == "dateformat")
				{
					flag = false;
					num = 16;
				}
				else if (array[0] == "resizeskin" || array[0] == "stretchskin")
				{
					num = 17;
				}
				else if (array[0] == "initialvolume")
				{
					volume = Convert.ToInt32(array[1]);
				}
				else if (array[0] == "units")
				{
					num = 18;
				}
				else if (array[0] == "startcommand")
				{
					flag = false;
					num = 19;
				}
				else if (array[0] == "keys1")
				{
					keys1 = array[1].ToCharArray();
					num = -1;
				}
				else if (array[0] == "keys2")
				{
					keys2 = array[1].ToCharArray();
					num = -1;
				}
				if (num > -1)
				{
					if (flag)
					{
						settings[num] = array[1].ToLower();
					}
					else
					{
						settings[num] = array[1];
					}
				}
			}
			streamReader.Close();
			PopulateLibrary();
			ObjectInfo lblMarquee = default(ObjectInfo);
			ArrayList skinInfo = frmSkin.GetSkinInfo("general", out int _, ref lblMarquee, ref lblMarquee, ref lblMarquee);
			foreach (ObjectInfo objectInfo in skinInfo)
			{
				if (objectInfo.Type == "content")
				{
					content[0] = objectInfo.Left;
					content[1] = objectInfo.Top;
					content[2] = objectInfo.Width;
					content[3] = objectInfo.Height;
				}
				else if (objectInfo.Type == "skin")
				{
					isFlash = (objectInfo.Name == "flash");
				}
				else if (objectInfo.Type == "require" && Convert.ToInt32(objectInfo.Name) > build)
				{
					MessageBox.Show("The skin you are attempting to use is not compatible with this version.  Please check http://updates.example/ for any available updates.");
					pMplayer.Kill();
					return;
				}
			}
			Application.SetCompatibleTextRenderingDefault(defaultValue: false);
			if (isFlash)
			{
				Thread thread = new Thread(StartFlash);
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
			}
			else
			{
				forms[0] = new frmSkin("main");
				Application.Run(forms[0]);
			}
		}

		private static void StartFlash()
		{
			frmSkin mainform = new frmSkin("flash");
			Application.Run(mainform);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			timer1 = new System.Windows.Forms.Timer(components);
			timer3 = new System.Windows.Forms.Timer(components);
			tmrRepaint = new System.Windows.Forms.Timer(components);

			SuspendLayout();

			//
			// tmrRepaint
			//
			tmrRepaint.Interval = 1000;
			tmrRepaint.Tick += tmrRepaint_Tick;

			//
			// timer1
			//
			timer1.Interval = 1000;
			timer1.Tick += timer1_Tick;
			//
			// timer3
			//
			timer3.Interval = 50;
			timer3.Tick += timer3_Tick;
			//
			// frmSkin
			//
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			ClientSize = new System.Drawing.Size(363, 267);
			Name = "frmSkin";
			Text = "Freeway Ultra Alpha";
			Load += frmSkin_Load;

			ResumeLayout(false);

		}

		public struct ObjectInfo
		{
			public string Type;

			public string Name;

			public string Action;

			public string Caption;

			public int Left;

			public int Top;

			public int Width;

			public int Height;

			public byte Align;

			public byte ButtonClass;

			public Font Font;

			public Brush Brush;

			public bool buttonDown;

			public bool buttonToggleable;

			public bool dirHighlight;

			public int Index;

			public bool highlightMouseDown;

			public bool highlightMouseOver;
		}

		public struct SongInfo
		{
			public string Filename;

			public string Artist;

			public string Title;

			public string Album;

			public string Year;

			public string Rating;

			public string Time;

			public int Plays;

			public int Index;

			public int Type;
		}
	}
}
