/*
 * Pages a list of SongInfo items through a fixed number of label rows named menu1 to menuN on the
 * owner form. menuStart is the list index of the top row, menu[] holds each visible row's
 * Filename, and Clicked turns a row number into menuItem, value and menuIndex. Scroll moves one
 * page at once, then enables a 111 ms timer that keeps paging.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace FreewayUltra {
    public class Menu {
    
        public string lastFormat;
        public int menuStart, displayItems;
        public string[] menu;
        private frmSkin owner;
        public string value;
        public Timer tmrScroll = new Timer();
        private bool scrollDir;
        private bool skipScroll;
        public int menuIndex = -1, index;

        public ArrayList MenuList = new ArrayList();
        public frmSkin.SongInfo menuItem = new frmSkin.SongInfo();

        public Menu(frmSkin owner, int displayItems) {
            this.tmrScroll.Interval = 111;
            this.tmrScroll.Tick += new System.EventHandler(tmrScroll_Tick);
            this.owner = owner;
            this.displayItems = displayItems;
            menu = new string[displayItems];
        }

        public void Clicked(int index) {
            this.index = index;
            // A row past the end of the list sets menuIndex to -1 and leaves menuItem and value
            // from the previous click.
            if (menuStart + index >= MenuList.Count) {
                menuIndex = -1;
                index = -1;
            }
            else {
                value = menu[index];
                menuItem = (frmSkin.SongInfo)MenuList[menuStart + index];
                menuIndex = menuStart + index;
            }
        }

        public void Scroll(bool up) {
            owner.PaintMouseUp(owner.lastClick[99].Index);
            scrollDir = up;
            // Pages once immediately, then sets skipScroll so the first timer tick is swallowed
            // and repeating starts one interval later.
            skipScroll = false;
            tmrScroll_Tick(new object(), new EventArgs());
            skipScroll = true;
            tmrScroll.Enabled = true;
        }

        void tmrScroll_Tick(object sender, EventArgs e) {
            if (skipScroll)
                skipScroll = false;
            else
                DisplayMenu(menuStart + ((scrollDir) ? -1 : 1) * displayItems);
        }

        public void DisplayMenu(int start) {
            DisplayMenu(start, lastFormat);
        }

        public void DisplayMenu(int start, string format) {
            owner.PaintMouseMoveOff(99);
            owner.PaintMouseUp(owner.lastClick[99].Index);
            if(lastFormat!="") {
                owner.PaintMouseUp(owner.lastClick[0].Index);
                owner.PaintMouseMoveOff(0);
            }
            owner.lastClick[99] = new frmSkin.ObjectInfo();
            lastFormat = format;

            // Refuses to page forward once the last page shows, and refuses any negative start (&&
            // binds before ||). Example: 25 items, 10 rows, menuStart 20: start 30 returns without
            // drawing, start 10 redraws.
            if (menuStart + displayItems >= MenuList.Count && start > menuStart || start < 0) return;
            else menuStart = start;

            int a;
            for (a = 1; (a <= displayItems && a + start <= MenuList.Count); a++) {
                frmSkin.SongInfo si = (frmSkin.SongInfo)MenuList[a + start - 1];
                string line = frmSkin.FormatItem(si, format);
                owner.PrintLabel("lblmenu", "menu" + a, line);
                menu[a - 1] = si.Filename;
            }
            // Rows beyond the list are blanked so stale text and Filenames do not linger.
            for (; (a <= displayItems); a++) {
                owner.PrintLabel("lblmenu", "menu" + a, "");
                menu[a - 1] = "";
            }
            // The page number uses integer division of start: start 20, 10 rows and 25 items show
            // 3/3.
            if (MenuList.Count == 0) owner.PrintLabel("label", "page", "0/0");
            else owner.PrintLabel("label", "page", start / displayItems + 1 + "/" + Math.Ceiling((double)MenuList.Count / displayItems));
        }
    }
}
