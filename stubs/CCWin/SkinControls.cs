// Stand-in for the CCWin skin control library, which no package registry serves. Each control is
// the matching Windows Forms control with the properties that the designer files set; the owner-drawn
// list and combo box draw their items' text, and the progress indicator spins while started.
using System;
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinClass;

namespace CCWin.SkinClass
{
    public enum ControlState { Normal, Hover, Pressed, Focused }

    public enum RoundStyle { None, All, Left, Right, Top, Bottom }
}

namespace CCWin.SkinControl
{
    public class SkinButton : Button
    {
        public SkinButton()
        {
            FlatStyle = FlatStyle.Flat;
        }

        public ControlState ControlState { get; set; }
        public Image DownBack { get; set; }
        public Image MouseBack { get; set; }
        public Image NormlBack { get; set; }
        public RoundStyle RoundStyle { get; set; }
        public Color BaseColor { get; set; }
        public bool IsDrawGlass { get; set; }
        public int Radius { get; set; }

        public Color BorderColor
        {
            get { return FlatAppearance.BorderColor; }
            set { FlatAppearance.BorderColor = value; }
        }
    }

    public class SkinPanel : Panel
    {
        public ControlState ControlState { get; set; }
        public Image DownBack { get; set; }
        public Image MouseBack { get; set; }
        public Image NormlBack { get; set; }
    }

    public class SkinComboBox : ComboBox
    {
        public string WaterText { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter);
            base.OnDrawItem(e);
        }
    }

    public class SkinListBoxItem
    {
        public SkinListBoxItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// The list box's items as SkinListBoxItem, so that a row's Text can be read and rewritten.
    /// </summary>
    public class SkinListBoxItemCollection
    {
        private readonly ListBox.ObjectCollection items;

        internal SkinListBoxItemCollection(ListBox.ObjectCollection items)
        {
            this.items = items;
        }

        public SkinListBoxItem this[int index] => (SkinListBoxItem)items[index];
        public int Count => items.Count;
        public void Add(SkinListBoxItem item) => items.Add(item);
        public void Clear() => items.Clear();
    }

    public class SkinListBox : ListBox
    {
        public SkinListBox()
        {
            Items = new SkinListBoxItemCollection(base.Items);
        }

        public new SkinListBoxItemCollection Items { get; }
        public Image Back { get; set; }
        public Rectangle BackRectangle { get; set; }
        public int ItemRadius { get; set; }
        public Color MouseColor { get; set; }
        public int Radius { get; set; }
        public Color RowBackColor2 { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
                TextRenderer.DrawText(e.Graphics, Items[e.Index].Text, e.Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter);
            base.OnDrawItem(e);
        }
    }

    public class SkinProgressIndicator : Control
    {
        private readonly Timer timer = new Timer { Interval = 100 };
        private int angle;

        public SkinProgressIndicator()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            timer.Tick += (sender, e) => { angle = (angle + 30) % 360; Invalidate(); };
        }

        public Color CircleColor { get; set; }
        public float Percentage { get; set; }

        public void Start() => timer.Start();

        public void Stop() => timer.Stop();

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen pen = new Pen(CircleColor, 3))
                e.Graphics.DrawArc(pen, 3, 3, Width - 7, Height - 7, angle, 270);
        }
    }
}
