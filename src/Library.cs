/*
 * Drives a media-library browser on a skinned window: StartLibrary fills the root menu with seven
 * commands, and Clicked acts on whichever row the Menu reports as picked. A root command loads a
 * sorted copy of the static AllSongs list. Artist and album views then narrow currentQuery step by
 * step through QuerySongList, with queryFields holding the active filters and libState recording
 * the level. KillDupes collapses the sorted list into one row per artist or album for display,
 * while currentQuery keeps every song so later filters still see them. At song level a click
 * plays, queues or appends the track to an edited playlist.
 */
using System;
using System.Collections;
using System.IO;

namespace FreewayUltra {
    public class Library {

        /// <summary>
        /// Level codes double as the queryFields position and the SortClass key for that field; the
        /// LIBFN values pick what a song click does.
        /// </summary>
        const int LIBST_SONG=1, LIBST_ARTIST=2, LIBST_ALBUM=3, LIBFN_NORMAL=0, LIBFN_PLAYLIST=1;

        public Menu menu;
        /// <summary>
        /// Songs passing the current filters, sorted but not de-duplicated; drill-down steps filter
        /// this list, not the displayed one.
        /// </summary>
        public ArrayList currentQuery = new ArrayList();
        /// <summary>
        /// Filter values indexed like the array from frmSkin.SongInfoToArray; an empty string means
        /// no filter at that position.
        /// </summary>
        public string[] queryFields = new string[8];
        public static ArrayList AllSongs = new ArrayList();
        /// <summary>
        /// libState is -1 at the root menu, else one of the LIBST levels; libFunction is compared
        /// against the LIBFN values.
        /// </summary>
        public int libState, libFunction;
        public frmSkin owner;

        public Library(frmSkin owner, int menuItems) {
            this.menu = new Menu(owner, menuItems);
            this.owner = owner;
        }

        /// <summary>
        /// Keeps an item only when its chosen field differs from the last item kept, so only runs
        /// of equal neighbours collapse and the input must already be sorted by that field. Any
        /// code other than song or artist compares albums. Example by artist: A, A, B, B, A gives
        /// A, B, A.
        /// </summary>
        public static ArrayList KillDupes(ArrayList al, int field) {
            ArrayList newList = new ArrayList();
            frmSkin.SongInfo last = new frmSkin.SongInfo();
            string val1, val2;
            foreach (frmSkin.SongInfo si in al) {
                switch (field) {
                    case LIBST_SONG: val1 = si.Title; val2 = last.Title;
                        break;
                    case LIBST_ARTIST: val1 = si.Artist; val2 = last.Artist;
                        break;
                    default: val1 = si.Album; val2 = last.Album;
                        break;
                }
                if(val1 != val2) {
                    newList.Add(si);
                    last = si;
                }
            }
            return newList;
        }

        /// <summary>
        /// Root commands carry Index -1 and are told apart by menu.value, the picked row's
        /// Filename; otherwise libState decides between drilling down and handling a song.
        /// </summary>
        public void Clicked() {
            int a;
            string format;
            if (menu.menuItem.Index == -1) {
                if (menu.value == "bbt") {
                    libState = LIBST_ARTIST;
                    menu.MenuList = (ArrayList)AllSongs.Clone();
                    menu.MenuList.Sort(new SortClass(LIBST_ARTIST, true));
                    // The full sorted list is kept before de-duplication so choosing an artist can
                    // still filter all of that artist's songs.
                    currentQuery = menu.MenuList;
                    menu.MenuList = KillDupes(menu.MenuList, LIBST_ARTIST);
                    menu.DisplayMenu(0, "{ARTIST}");
                    menu.menuStart = 0;
                    owner.PrintLabel("label", "title", "All Artists");
                }
                else if (menu.value == "bbm") {
                    libState = LIBST_ALBUM;
                    menu.MenuList = (ArrayList)AllSongs.Clone();
                    menu.MenuList.Sort(new SortClass(LIBST_ALBUM, true));
                    currentQuery = menu.MenuList;
                    menu.MenuList = KillDupes(menu.MenuList, LIBST_ALBUM);
                    menu.DisplayMenu(0, "{ALBUM} ({ARTIST})");
                    menu.menuStart = 0;
                    owner.PrintLabel("label", "title", "All Albums");
                }
                else if (menu.value == "all") {
                    libState = LIBST_SONG;
                    menu.MenuList = (ArrayList)AllSongs.Clone();
                    menu.MenuList.Sort(new SortClass(LIBST_SONG, true));
                    currentQuery = menu.MenuList;
                    menu.DisplayMenu(0, "{TITLE} - {ARTIST}");
                    menu.menuStart = 0;
                    owner.PrintLabel("label", "title", "All Songs");
                }
                else if (menu.value == "rec") {
                    libState = LIBST_SONG;
                    menu.MenuList = (ArrayList)AllSongs.Clone();
                    // Key 7 sorts on the Time field, descending.
                    menu.MenuList.Sort(new SortClass(7, false));
                    currentQuery.Clear();
                    // Stops at 60 items or at the end of the list, so an empty library leaves both
                    // lists empty.
                    for(a=0; (a<60 && a<=menu.MenuList.Count-1); a++) {
                        currentQuery.Add(menu.MenuList[a]);
                    }
                    menu.MenuList = currentQuery;
                    menu.DisplayMenu(0, "{ARTIST} - {TITLE}");
                    menu.menuStart = 0;
                    owner.PrintLabel("label", "title", "Most Recently Added");
                }
                else if (menu.value == "pop") {
                    libState = LIBST_SONG;
                    menu.MenuList = (ArrayList)AllSongs.Clone();
                    // Key 6 sorts by play count, highest first.
                    menu.MenuList.Sort(new SortClass(6, false));
                    currentQuery.Clear();
                    for (a = 0; (a < 60 && a <= menu.MenuList.Count - 1); a++) {
                        currentQuery.Add(menu.MenuList[a]);
                    }
                    menu.MenuList = currentQuery;
                    menu.DisplayMenu(0, "{ARTIST} - {TITLE}");
                    menu.menuStart = 0;
                    owner.PrintLabel("label", "title", "Most Popular");
                }
                else if (menu.value == "rat") {
                    libState = LIBST_SONG;
                    menu.MenuList = (ArrayList)AllSongs.Clone();
                    // Key 8 sorts by the Rating string, descending.
                    menu.MenuList.Sort(new SortClass(8, false));
                    currentQuery.Clear();
                    for (a = 0; (a < 60 && a <= menu.MenuList.Count - 1); a++) {
                        currentQuery.Add(menu.MenuList[a]);
                    }
                    menu.MenuList = currentQuery;
                    menu.DisplayMenu(0, "{ARTIST} - {TITLE}");
                    menu.menuStart = 0;
                    owner.PrintLabel("label", "title", "Highest Rated");
                }
                else if (menu.value == "lib") {
                    frmSkin.GenerateLibrary();
                }
            }
            else if (libState > LIBST_SONG) {
                // Drill-down from artist or album level; a stays 0 unless the next view needs
                // album de-duplication, and format is the row template for that view.
                a = 0;
                format = "";
                if (libState == LIBST_ALBUM) {
                    format = "{TITLE}";
                    libState = LIBST_SONG;
                    // The synthetic top row of an artist's album list, marked by Filename bbs and
                    // Index -2, filters on artist alone instead of one album.
                    if (menu.menuItem.Filename == "bbs" && menu.menuItem.Index == -2) {
                        queryFields[LIBST_ARTIST] = menu.menuItem.Artist;
                        owner.PrintLabel("label", "title", "Songs by " + menu.menuItem.Artist);
                    }
                    else {
                        // When reached through an artist, queryFields still holds that artist too,
                        // so only the album filter is added.
                        queryFields[LIBST_ALBUM] = menu.menuItem.Album;
                        owner.PrintLabel("label", "title", menu.menuItem.Artist + " - " + menu.menuItem.Album);
                    }
                }
                else if (libState == LIBST_ARTIST) {
                    libState = LIBST_ALBUM;
                    format = "{ALBUM}";
                    queryFields[LIBST_ARTIST] = menu.menuItem.Artist;
                    owner.PrintLabel("label", "title", "Albums by " + menu.menuItem.Artist);
                    a = LIBST_ALBUM;
                }
                // Filters the previous currentQuery, so filters accumulate; sorting by the new
                // libState orders songs by title or albums by album name.
                currentQuery = QuerySongList(currentQuery, queryFields);
                currentQuery.Sort(new SortClass(libState, true));
                // The displayed list is a clone, so de-duplication and the inserted row leave
                // currentQuery complete.
                menu.MenuList = (ArrayList)currentQuery.Clone();
                if (a > 0) menu.MenuList = KillDupes(menu.MenuList, a);
                if (libState == LIBST_ALBUM) {
                    // Adds an all-songs row above an artist's albums; its Index -2 is what the
                    // album-level branch tests on the next click.
                    frmSkin.SongInfo si = new frmSkin.SongInfo();
                    si.Filename = "bbs";
                    si.Index = -2;
                    si.Artist = menu.menuItem.Artist;
                    si.Album = "(All Songs by " + menu.menuItem.Artist + ")";
                    menu.MenuList.Insert(0, si);
                }
                menu.DisplayMenu(0, format);
                menu.menuStart = 0;
            }
            else if (libState == LIBST_SONG) {
                int cp = frmSkin.FindForm("curpls");
                if(frmSkin.shuffled) frmSkin.forms[0].ClickButton("shuffle");
                if (libFunction == LIBFN_NORMAL) {
                    // With the play-queue button down, the song is appended to the
                    // current-playlist form instead of replacing it.
                    if (frmSkin.GetButtonByAction(frmSkin.forms[0].skinInfo, "playqueue").buttonDown) {
                        frmSkin.forms[cp].menu.MenuList.Add(menu.menuItem);
                        frmSkin.forms[cp].menu.DisplayMenu(0);
                    }
                    else {
                        if (libState != -1) {
                            if (frmSkin.shuffled) frmSkin.forms[0].ClickButton("shuffle");
                            // Otherwise the whole current view becomes the playlist, and playback
                            // starts at the clicked song's absolute position, menuStart plus the
                            // row index.
                            frmSkin.forms[cp].menu.MenuList = (ArrayList)menu.MenuList.Clone();
                            frmSkin.forms[cp].menu.DisplayMenu(0);
                            frmSkin.forms[0].Play(menu.menuItem, (menu.menuStart + menu.index));
                        }
                    }
                }
                else if (libFunction == LIBFN_PLAYLIST) {
                    frmSkin plsedit = frmSkin.forms[frmSkin.FindForm("plsedit")];
                    plsedit.menu.MenuList.Add(menu.menuItem);
                    plsedit.menu.DisplayMenu(0);
                    // Appends the song's Index and a newline to the playlist file opened in append
                    // mode, one entry per line.
                    StreamWriter sw = new StreamWriter(plsedit.fnPlaylist, true);
                    sw.Write(menu.menuItem.Index + "\n");
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Returns, in input order, the songs whose array form matches every non-empty entry of
        /// fields across all 8 positions; empty entries are wildcards, so all-empty fields keep
        /// every song. Example: with only fields[3] set to X, songs whose position 3 equals X are
        /// kept.
        /// </summary>
        public ArrayList QuerySongList(ArrayList list, string[] fields) {
            ArrayList ret = new ArrayList();
            int a;
            bool matched;
            foreach(frmSkin.SongInfo song in list) {
                string[] songStr = frmSkin.SongInfoToArray(song);
                matched = false;
                for(a=0; a<8; a++) {
                    if(fields[a] == "") matched = true;
                    else if(fields[a] == songStr[a]) matched = true;
                    else {
                        matched  = false;
                        break;
                    }
                }
                if (matched) ret.Add(song);
            }
            return ret;
        }

        public void StartLibrary() {
            // Clears every filter so browsing starts from the whole library.
            for (int a = 0; a < 8; a++) queryFields[a] = "";
            owner.PrintLabel("label", "title", "Media Library");
            menu.MenuList.Clear();
            // -1 keeps Clicked out of the drill-down and song branches until a root command sets a
            // level.
            libState = -1;
            frmSkin.SongInfo si = new frmSkin.SongInfo();
            // Index -1 marks root commands; the Filename codes become menu.value and are matched
            // in Clicked.
            si.Index = -1;
            si.Filename = "bbt";
            si.Title = "Browse by Artist";
            menu.MenuList.Add(si);
            si.Filename = "bbm";
            si.Title = "Browse by Album";
            menu.MenuList.Add(si);
            si.Filename = "all";
            si.Title = "Show All Songs";
            menu.MenuList.Add(si);
            si.Filename = "rec";
            si.Title = "Recently Added";
            menu.MenuList.Add(si);
            si.Filename = "pop";
            si.Title = "Most Popular";
            menu.MenuList.Add(si);
            si.Filename = "rat";
            si.Title = "Highest Rated";
            menu.MenuList.Add(si);
            si.Filename = "lib";
            si.Title = "Refresh Library";
            menu.MenuList.Add(si);
            int picLabel = owner.findPic("albumart");
            // Resets the album-art picture to the skin's default image only when another image is
            // shown, and does nothing when the skin has no albumart picture.
            if (picLabel > -1 && owner.picBox[picLabel].ImageLocation != "skins/" + frmSkin.settings[0] + "/defaultalbumart.jpg")
                owner.picBox[picLabel].ImageLocation = "skins/" + frmSkin.settings[0] + "/defaultalbumart.jpg";
            menu.DisplayMenu(0, "{TITLE}");
        }
    }
}
