/*
 * Maps icon names to one-character strings for the icon font. Each property is a read-only getter
 * that returns a literal written as a \U0000 escape. Every value is below FFFF, so each string is
 * a single UTF-16 character. The class holds no state and needs no call order. Because it is
 * partial, these names share one member space with every other declaration of FontelloIcon, and a
 * repeated name fails to compile. The properties are not ordered by code point, so neighbouring
 * declarations are not neighbouring glyphs.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Controls
{
    /// <summary>
    /// Glyph code points for the icon font, read through properties so XAML can bind them with
    /// x:Static. All values sit in the Unicode Private Use Area, so they draw correctly only in a
    /// label that uses this icon font. Many names share one code point; changing a shared value
    /// changes every alias.
    /// </summary>
    public static partial class FontelloIcon
    {
        /// <summary>
        /// The only entry in the E000 block; every other entry is in the F000 block.
        /// </summary>
        public static string Icon_46

        { get { return "\U0000e802"; } }

        /// <summary>
        /// Medkit's f0fa is one above Ambulance (f0f9), which is one above Hospital and Compose
        /// (f0f8). These are three separate values.
        /// </summary>
        public static string Medkit

        { get { return "\U0000f0fa"; } }

        /// <summary>
        /// Same glyph as FormDefault.
        /// </summary>
        public static string Edit

        { get { return "\U0000f044"; } }

        /// <summary>
        /// Battery1, Battery2 and Battery3 use the consecutive points f240, f241 and f242, although
        /// the other two are declared near the end of the class.
        /// </summary>
        public static string Battery1

        { get { return "\U0000f240"; } }

        /// <summary>
        /// AngleCircled is f0a5, apart from the four directional versions near the end, which run
        /// from f0a8 to f0ab.
        /// </summary>
        public static string AngleCircled

        { get { return "\U0000f0a5"; } }

        /// <summary>
        /// f000 is the lowest F-block value in the class. Its place in the middle of the list shows
        /// that the declarations are not sorted.
        /// </summary>
        public static string Wineglass

        { get { return "\U0000f000"; } }

        /// <summary>
        /// Shares f0eb with LightbulbAlt. LightBulb2 (f50b) is a different glyph despite the
        /// similar name.
        /// </summary>
        public static string Lightbulb

        { get { return "\U0000f0eb"; } }

        /// <summary>
        /// Same glyph as Info3.
        /// </summary>
        public static string Info

        { get { return "\U0000f129"; } }

        /// <summary>
        /// Same glyph as Exclamation.
        /// </summary>
        public static string Attention

        { get { return "\U0000f12a"; } }

        /// <summary>
        /// Same glyph as Chart.
        /// </summary>
        public static string Bargraph

        { get { return "\U0000f080"; } }

        public static string Down

        { get { return "\U0000f119"; } }

        /// <summary>
        /// Same glyph as VisitHistory.
        /// </summary>
        public static string PatientHistory

        { get { return "\U0000f037"; } }

        public static string Camera

        { get { return "\U0000f030"; } }

        /// <summary>
        /// Same glyph as FolderAlt and FolderTinyLine.
        /// </summary>
        public static string FolderEmpty

        { get { return "\U0000f114"; } }

        public static string Lookup

        { get { return "\U0000f143"; } }

        public static string Minus

        { get { return "\U0000f170"; } }

        public static string ResizeFull

        { get { return "\U0000f158"; } }

        public static string Flag

        { get { return "\U0000f11d"; } }

        public static string Print

        { get { return "\U0000f02f"; } }

        /// <summary>
        /// Same glyph as MailAlt and Envelope.
        /// </summary>
        public static string NewMessage

        { get { return "\U0000f0e0"; } }

        /// <summary>
        /// Edit2 (f14b) and EditAlt (f15c) are distinct from Edit and FormDefault, which share
        /// f044.
        /// </summary>
        public static string Edit2

        { get { return "\U0000f14b"; } }

        public static string Attach

        { get { return "\U0000f0c6"; } }

        public static string Link

        { get { return "\U0000f0c1"; } }

        public static string LinkBroken

        { get { return "\U0000f127"; } }

        public static string Help

        { get { return "\U0000f1c6"; } }

        public static string Archive

        { get { return "\U0000f187"; } }

        /// <summary>
        /// Comment is f075 and Comment2 is f07a, while Chat is f086 and Chat2 is f08e. The numbered
        /// names are not the next code points.
        /// </summary>
        public static string Comment

        { get { return "\U0000f075"; } }

        public static string Chat

        { get { return "\U0000f086"; } }

        public static string Comment2

        { get { return "\U0000f07a"; } }

        public static string Chat2

        { get { return "\U0000f08e"; } }

        public static string Send

        { get { return "\U0000f1d8"; } }

        public static string BroadcastTower

        { get { return "\U0000f519"; } }

        public static string EditAlt

        { get { return "\U0000f15c"; } }

        /// <summary>
        /// Shares f0ea with ClipboardText, declared further down. Changing only one of them splits
        /// the pair.
        /// </summary>
        public static string ClipboardAlt

        { get { return "\U0000f0ea"; } }

        /// <summary>
        /// Download, Upload, Inbox and InboxAlt hold four consecutive points, f01a through f01d.
        /// </summary>
        public static string Download

        { get { return "\U0000f01a"; } }

        public static string Upload

        { get { return "\U0000f01b"; } }

        /// <summary>
        /// Mail (f003) is not an alias of MailAlt or MailAlt2.
        /// </summary>
        public static string Mail

        { get { return "\U0000f003"; } }

        /// <summary>
        /// MailAlt is one of three names on f0e0, with NewMessage above it and Envelope further
        /// down.
        /// </summary>
        public static string MailAlt

        { get { return "\U0000f0e0"; } }

        /// <summary>
        /// Same glyph as LinkedinSquare.
        /// </summary>
        public static string MailAlt2

        { get { return "\U0000f0e1"; } }

        public static string Inbox

        { get { return "\U0000f01c"; } }

        public static string InboxAlt

        { get { return "\U0000f01d"; } }

        /// <summary>
        /// Same glyph as File_Alt.
        /// </summary>
        public static string Document

        { get { return "\U0000f15b"; } }

        /// <summary>
        /// Same glyph as Article_Outline and FormTextarea.
        /// </summary>
        public static string DocumentAlt

        { get { return "\U0000f0f6"; } }

        /// <summary>
        /// Tags is f02c, one above Tag at f02b, although the plural is declared first.
        /// </summary>
        public static string Tags

        { get { return "\U0000f02c"; } }

        public static string Tag

        { get { return "\U0000f02b"; } }

        /// <summary>
        /// FolderAlt is the second of three names on f114, between FolderEmpty and FolderTinyLine.
        /// </summary>
        public static string FolderAlt

        { get { return "\U0000f114"; } }

        public static string Notebook

        { get { return "\U0000f0a3"; } }

        /// <summary>
        /// Shares f080 with Bargraph. ChartBar (f04d) and Chartbar2 (f239) are separate glyphs
        /// despite their names.
        /// </summary>
        public static string Chart

        { get { return "\U0000f080"; } }

        public static string ChartBar

        { get { return "\U0000f04d"; } }

        /// <summary>
        /// Same glyph as List and ListBullet.
        /// </summary>
        public static string Contacts

        { get { return "\U0000f0ca"; } }

        public static string PieChart

        { get { return "\U0000f1e9"; } }

        /// <summary>
        /// Database is f1c1 and Database2 is f1c0, so the numbered name has the lower code point.
        /// </summary>
        public static string Database

        { get { return "\U0000f1c1"; } }

        public static string Image

        { get { return "\U0000f18d"; } }

        public static string ImageAlt

        { get { return "\U0000f0c5"; } }

        public static string Info2

        { get { return "\U0000f05a"; } }

        public static string WeightHanging

        { get { return "\U0000f5cd"; } }

        /// <summary>
        /// Same glyph as Ruler2 and Ruler.
        /// </summary>
        public static string RulerAlt

        { get { return "\U0000f546"; } }

        /// <summary>
        /// Same glyph as Equalizer.
        /// </summary>
        public static string SlidersAlt

        { get { return "\U0000f1de"; } }

        public static string ConciergeBell

        { get { return "\U0000f562"; } }

        public static string Menu

        { get { return "\U0000f0c9"; } }

        /// <summary>
        /// List, ListBullet and Contacts all return f0ca. ListNumbered is f0cb, the next point up.
        /// </summary>
        public static string List

        { get { return "\U0000f0ca"; } }

        public static string ListNested

        { get { return "\U0000f039"; } }

        public static string Tasks

        { get { return "\U0000f0ae"; } }

        public static string ListBullet

        { get { return "\U0000f0ca"; } }

        public static string ListNumbered

        { get { return "\U0000f0cb"; } }

        /// <summary>
        /// Shares f1de with SlidersAlt, declared earlier.
        /// </summary>
        public static string Equalizer

        { get { return "\U0000f1de"; } }

        public static string ListAlt

        { get { return "\U0000f00b"; } }

        public static string Grid

        { get { return "\U0000f1cb"; } }

        public static string Resize

        { get { return "\U0000f15e"; } }

        public static string Sitemap

        { get { return "\U0000f0e8"; } }

        public static string Network

        { get { return "\U0000f6ff"; } }

        public static string Github

        { get { return "\U0000f113"; } }

        public static string Github2

        { get { return "\U0000f092"; } }

        public static string Github3

        { get { return "\U0000f09b"; } }

        public static string HubSpot

        { get { return "\U0000f3b2"; } }

        public static string Cog

        { get { return "\U0000f013"; } }

        public static string Cog2

        { get { return "\U0000f085"; } }

        /// <summary>
        /// User2 (f2bd) and User3 (f2be) are consecutive. Both differ from Users, which shares f0c0
        /// with Group.
        /// </summary>
        public static string User2

        { get { return "\U0000f2bd"; } }

        public static string User3

        { get { return "\U0000f2be"; } }

        /// <summary>
        /// Same glyph as Group.
        /// </summary>
        public static string Users

        { get { return "\U0000f0c0"; } }

        public static string UsersShield

        { get { return "\U0000f51b"; } }

        /// <summary>
        /// Shares f0c0 with Users. Group2 (f533) and UsersShield (f51b) are separate glyphs.
        /// </summary>
        public static string Group

        { get { return "\U0000f0c0"; } }

        public static string Group2

        { get { return "\U0000f533"; } }

        /// <summary>
        /// Same glyph as Lightbulb.
        /// </summary>
        public static string LightbulbAlt

        { get { return "\U0000f0eb"; } }

        public static string LightBulb2

        { get { return "\U0000f50b"; } }

        public static string Flash

        { get { return "\U0000f0e7"; } }

        public static string Search

        { get { return "\U0000f002"; } }

        public static string SearchAlt

        { get { return "\U0000f00e"; } }

        public static string LocationArrow

        { get { return "\U0000f124"; } }

        public static string Rocket

        { get { return "\U0000f135"; } }

        public static string Star

        { get { return "\U0000f005"; } }

        public static string Hammer

        { get { return "\U0000f6e3"; } }

        public static string Wrench

        { get { return "\U0000f0ad"; } }

        /// <summary>
        /// Same glyph as Hospital.
        /// </summary>
        public static string Compose

        { get { return "\U0000f0f8"; } }

        public static string Desktop

        { get { return "\U0000f108"; } }

        /// <summary>
        /// Laptop's f109 follows Desktop's f108 by one.
        /// </summary>
        public static string Laptop

        { get { return "\U0000f109"; } }

        public static string Database2

        { get { return "\U0000f1c0"; } }

        public static string Box

        { get { return "\U0000f466"; } }

        public static string Truck

        { get { return "\U0000f0d1"; } }

        /// <summary>
        /// Same glyph as ClipboardAlt.
        /// </summary>
        public static string ClipboardText

        { get { return "\U0000f0ea"; } }

        public static string Microscope

        { get { return "\U0000f610"; } }

        public static string Microscope2

        { get { return "\U0000f622"; } }

        /// <summary>
        /// Shares f1ea with NewspaperO, the next declaration.
        /// </summary>
        public static string NewspaperAlt

        { get { return "\U0000f1ea"; } }

        /// <summary>
        /// Same glyph as NewspaperAlt.
        /// </summary>
        public static string NewspaperO

        { get { return "\U0000f1ea"; } }

        public static string Todo

        { get { return "\U0000f096"; } }

        public static string Box2

        { get { return "\U0000f7ea"; } }

        public static string Wind

        { get { return "\U0000f72e"; } }

        public static string Leaf

        { get { return "\U0000f06c"; } }

        public static string Heart

        { get { return "\U0000f004"; } }

        public static string HeartBroken

        { get { return "\U0000f12d"; } }

        public static string PhoneAlt

        { get { return "\U0000f098"; } }

        /// <summary>
        /// Shares f10b with MobileAlt, declared right after. PhoneAlt (f098) and PhoneSlash (f3dd)
        /// are different glyphs.
        /// </summary>
        public static string Mobile

        { get { return "\U0000f10b"; } }

        /// <summary>
        /// Same glyph as Mobile.
        /// </summary>
        public static string MobileAlt

        { get { return "\U0000f10b"; } }

        public static string Chartgantt

        { get { return "\U0000f2b9"; } }

        public static string Team

        { get { return "\U0000f24c"; } }

        public static string Dot

        { get { return "\U0000f111"; } }

        /// <summary>
        /// Shares f129 with Info. Info2 is f05a, a different glyph.
        /// </summary>
        public static string Info3

        { get { return "\U0000f129"; } }

        public static string Chartline

        { get { return "\U0000f201"; } }

        public static string HandshakeAlt

        { get { return "\U0000f377"; } }

        public static string BriefcaseMedical

        { get { return "\U0000f469"; } }

        public static string Id_Card

        { get { return "\U0000f2c2"; } }

        /// <summary>
        /// Ruler2 is one of three names on f546, with RulerAlt earlier and Ruler later.
        /// </summary>
        public static string Ruler2

        { get { return "\U0000f546"; } }

        public static string Balance_Scale

        { get { return "\U0000f24e"; } }

        /// <summary>
        /// Shares f477 with FileMedicalAlt, declared further down.
        /// </summary>
        public static string File_Medical

        { get { return "\U0000f477"; } }

        public static string Eye_Dropper

        { get { return "\U0000f1fb"; } }

        public static string Pin

        { get { return "\U0000f276"; } }

        public static string Heartbeat

        { get { return "\U0000f21e"; } }

        /// <summary>
        /// Envelope is the third name on f0e0, after NewMessage and MailAlt.
        /// </summary>
        public static string Envelope

        { get { return "\U0000f0e0"; } }

        /// <summary>
        /// Shares f15b with Document.
        /// </summary>
        public static string File_Alt

        { get { return "\U0000f15b"; } }

        public static string Ambulance

        { get { return "\U0000f0f9"; } }

        /// <summary>
        /// Same glyph as Schedule.
        /// </summary>
        public static string Clock1

        { get { return "\U0000f017"; } }

        /// <summary>
        /// Article_Outline is one of three names on f0f6, together with DocumentAlt and
        /// FormTextarea.
        /// </summary>
        public static string Article_Outline

        { get { return "\U0000f0f6"; } }

        public static string AccountKit

        { get { return "\U0000f33b"; } }

        public static string Products

        { get { return "\U0000f864"; } }

        /// <summary>
        /// FolderTinyLine is the last of the three names on f114.
        /// </summary>
        public static string FolderTinyLine

        { get { return "\U0000f114"; } }

        /// <summary>
        /// Shares f0f8 with Compose. Hospital2 (f2a1) is a different glyph.
        /// </summary>
        public static string Hospital

        { get { return "\U0000f0f8"; } }

        public static string Thumbnails

        { get { return "\U0000f009"; } }

        /// <summary>
        /// Shares f432 with Dial2, declared right after.
        /// </summary>
        public static string Dial

        { get { return "\U0000f432"; } }

        /// <summary>
        /// Same glyph as Dial.
        /// </summary>
        public static string Dial2

        { get { return "\U0000f432"; } }

        /// <summary>
        /// Shares f0e2 with Location. LocationArrow (f124) is a separate value.
        /// </summary>
        public static string Map

        { get { return "\U0000f0e2"; } }

        public static string ThermometerFull

        { get { return "\U0000f2c7"; } }

        /// <summary>
        /// Same glyph as Map.
        /// </summary>
        public static string Location

        { get { return "\U0000f0e2"; } }

        public static string FontHeight

        { get { return "\U0000f034"; } }

        public static string Hashtag

        { get { return "\U0000f292"; } }

        public static string Hospital2

        { get { return "\U0000f2a1"; } }

        /// <summary>
        /// Shares f044 with Edit, the third declaration in the class.
        /// </summary>
        public static string FormDefault

        { get { return "\U0000f044"; } }

        public static string FormDatetime

        { get { return "\U0000f073"; } }

        /// <summary>
        /// FormTextarea is the third name on f0f6, with DocumentAlt and Article_Outline.
        /// </summary>
        public static string FormTextarea

        { get { return "\U0000f0f6"; } }

        public static string FormButton

        { get { return "\U0000f24d"; } }

        public static string Eye

        { get { return "\U0000f06e"; } }

        public static string Facebook

        { get { return "\U0000f09a"; } }

        public static string Food

        { get { return "\U0000f2e7"; } }

        public static string IdBadge

        { get { return "\U0000f2c1"; } }

        public static string NotesMedical

        { get { return "\U0000f481"; } }

        public static string Pills

        { get { return "\U0000f484"; } }

        /// <summary>
        /// PlusCircle (f055) and PlusSquare (f0fe) are separate glyphs.
        /// </summary>
        public static string PlusCircle

        { get { return "\U0000f055"; } }

        public static string PlusSquare

        { get { return "\U0000f0fe"; } }

        public static string ProcedureIcon

        { get { return "\U0000f87c"; } }

        public static string PhoneSlash

        { get { return "\U0000f3dd"; } }

        /// <summary>
        /// Shares f48d with Smoking. Medicine (f71e) is a different glyph.
        /// </summary>
        public static string MedicineChest

        { get { return "\U0000f48d"; } }

        public static string Medicine

        { get { return "\U0000f71e"; } }

        /// <summary>
        /// Same glyph as File_Medical.
        /// </summary>
        public static string FileMedicalAlt

        { get { return "\U0000f477"; } }

        public static string Indent

        { get { return "\U0000f03c"; } }

        public static string SyncAlt

        { get { return "\U0000f2f1"; } }

        /// <summary>
        /// Shares f017 with Clock1. Reschedule (f254) is a separate value.
        /// </summary>
        public static string Schedule

        { get { return "\U0000f017"; } }

        public static string ProcedureAlt

        { get { return "\U0000f5ab"; } }

        public static string CommentsI

        { get { return "\U0000f27a"; } }

        public static string ShieldAltEmpty

        { get { return "\U0000f22d"; } }

        /// <summary>
        /// X (f00d) and XCircle (f057) are distinct values, and neither matches Delete (f014).
        /// </summary>
        public static string X

        { get { return "\U0000f00d"; } }

        public static string XCircle

        { get { return "\U0000f057"; } }

        /// <summary>
        /// Stopwatch's f2f2 is one above SyncAlt's f2f1, although the two are declared apart.
        /// </summary>
        public static string Stopwatch

        { get { return "\U0000f2f2"; } }

        public static string VialIcon

        { get { return "\U0000f492"; } }

        public static string Popin

        { get { return "\U0000f2d2"; } }

        /// <summary>
        /// Shares f12a with Attention.
        /// </summary>
        public static string Exclamation

        { get { return "\U0000f12a"; } }

        public static string ProcedureAlt2

        { get { return "\U0000f0e3"; } }

        public static string CaretSquareLeft

        { get { return "\U0000f32f"; } }

        public static string Twitter

        { get { return "\U0000f099"; } }

        public static string Chartbar2

        { get { return "\U0000f239"; } }

        /// <summary>
        /// Ruler is the third name on f546, after RulerAlt and Ruler2.
        /// </summary>
        public static string Ruler

        { get { return "\U0000f546"; } }

        public static string Demographics

        { get { return "\U0000f462"; } }

        /// <summary>
        /// Same glyph as MedicineChest.
        /// </summary>
        public static string Smoking

        { get { return "\U0000f48d"; } }

        /// <summary>
        /// Continues Battery1's run, with f241 here and f242 for Battery3 next.
        /// </summary>
        public static string Battery2

        { get { return "\U0000f241"; } }

        public static string Battery3

        { get { return "\U0000f242"; } }

        public static string Delete

        { get { return "\U0000f014"; } }

        public static string Linkedin

        { get { return "\U0000f08c"; } }

        /// <summary>
        /// Shares f0e1 with MailAlt2. Linkedin itself is f08c.
        /// </summary>
        public static string LinkedinSquare

        { get { return "\U0000f0e1"; } }

        public static string Reschedule

        { get { return "\U0000f254"; } }

        public static string Shuffle

        { get { return "\U0000f074"; } }

        public static string Resize2

        { get { return "\U0000f32b"; } }

        /// <summary>
        /// Shares f338 with ResizeHorizontal. ResizeVertical takes the next point, f339.
        /// </summary>
        public static string ResizeSmall

        { get { return "\U0000f338"; } }

        public static string ResizeVertical

        { get { return "\U0000f339"; } }

        /// <summary>
        /// Same glyph as ResizeSmall.
        /// </summary>
        public static string ResizeHorizontal

        { get { return "\U0000f338"; } }

        /// <summary>
        /// Left, Right, Up and Down take f0a8, f0a9, f0aa and f0ab in that order, three or more
        /// above AngleCircled's f0a5.
        /// </summary>
        public static string AngleLeftCircled

        { get { return "\U0000f0a8"; } }

        public static string AngleRightCircled

        { get { return "\U0000f0a9"; } }

        public static string AngleUpCircled

        { get { return "\U0000f0aa"; } }

        public static string AngleDownCircled

        { get { return "\U0000f0ab"; } }
    }
}
