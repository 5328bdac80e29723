/*
 * Describes a selectable font. ToString builds the FontFamily value: the bare name, or with a font
 * file it gives file#name, so "x.ttf" and "X" give "x.ttf#X".
 */
namespace CrossItOff {
    public class FontPick {
        public FontPick(string name, string displayName, string ttf = null) {
            Name = name;
            DisplayName = displayName;
            this.ttf = ttf;
        }

        public string Name { get; }
        public string DisplayName { get; }
        public string ttf { get; }

        public override string ToString() => ttf == null ? Name : $"{ttf}#{Name}";
    }
}
