/*
 * Compares two SongInfo values as strings on one field chosen by sortBy, ascending or descending,
 * for ArrayList.Sort in the library views.
 */
using System;
using System.Collections;

namespace FreewayUltra {

    class SortClass : IComparer {

        const int LIBST_SONG=1, LIBST_ARTIST=2, LIBST_ALBUM=3;

        private int sortBy;
        private bool ascend;

        public SortClass(int sortBy, bool ascend) {
            this.sortBy = sortBy;
            this.ascend = ascend;
        }

        int IComparer.Compare(object x, object y) {
            frmSkin.SongInfo first = (frmSkin.SongInfo)x;
            frmSkin.SongInfo second = (frmSkin.SongInfo)y;
            string val1, val2;
            // 1 title, 3 album, 6 plays, 7 Time, 8 Rating; 2 and any other code fall through to
            // artist.
            switch (sortBy) {
                case LIBST_SONG: val1 = first.Title; val2 = second.Title;
                    break;
                case LIBST_ALBUM: val1 = first.Album; val2 = second.Album;
                    break;
                // Plays are zero-padded to five digits so string order matches numeric order: 42
                // and 100 become 00042 and 00100.
                case 6: val1 = first.Plays.ToString().PadLeft(5, '0'); val2 = second.Plays.ToString().PadLeft(5, '0');
                    break;
                case 7: val1 = first.Time; val2 = second.Time;
                    break;
                case 8: val1 = first.Rating; val2 = second.Rating;
                    break;
                default: val1 = first.Artist; val2 = second.Artist;
                    break;
            }
            try {
                if (ascend) return val1.CompareTo(val2);
                return val2.CompareTo(val1);
            }
            catch {
                return 0;
            }
        }
    }
}
