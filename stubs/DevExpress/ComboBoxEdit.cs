// Stand-in for DevExpress's WPF editors (not served by any registry here): only what
// UcAutoCompleteText's XAML and code use, built on WPF's own ComboBox.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]

namespace DevExpress.Xpf.Editors
{
    public enum PostMode { Immediate, Delayed }

    public class EditValueChangedEventArgs : EventArgs { }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    /// <summary>
    /// An editable combo box: typing sets EditValue (at once, or once typing has paused for
    /// EditValuePostDelay ms with PostMode.Delayed), which raises EditValueChanged.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue", typeof(object), typeof(ComboBoxEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ComboBoxEdit)d).EditValueChanged?.Invoke(d, new EditValueChangedEventArgs())));
        public static readonly DependencyProperty NullTextProperty = DependencyProperty.Register("NullText", typeof(string), typeof(ComboBoxEdit),
            new PropertyMetadata(null, (d, e) => d.CoerceValue(BackgroundProperty)));
        public static readonly DependencyProperty EditValuePostModeProperty = DependencyProperty.Register("EditValuePostMode", typeof(PostMode), typeof(ComboBoxEdit));
        public static readonly DependencyProperty EditValuePostDelayProperty = DependencyProperty.Register("EditValuePostDelay", typeof(int), typeof(ComboBoxEdit));

        private readonly DispatcherTimer postTimer = new DispatcherTimer();
        private bool showNullText;

        static ComboBoxEdit()
        {
            // While the box is empty and ShowNullText is set, the background shows NullText.
            BackgroundProperty.OverrideMetadata(typeof(ComboBoxEdit), new FrameworkPropertyMetadata(null, null, (d, value) =>
            {
                var edit = (ComboBoxEdit)d;
                if (!edit.ShowNullText || !string.IsNullOrEmpty(edit.Text)) return value;
                return new VisualBrush(new TextBlock { Text = edit.NullText, Foreground = Brushes.Gray }) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left };
            }));
        }

        public ComboBoxEdit()
        {
            IsEditable = true;
            postTimer.Tick += (s, e) => { postTimer.Stop(); SetCurrentValue(EditValueProperty, Text); };
        }

        public event EditValueChangedEventHandler EditValueChanged;

        public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }
        public string NullText { get { return (string)GetValue(NullTextProperty); } set { SetValue(NullTextProperty, value); } }
        public PostMode EditValuePostMode { get { return (PostMode)GetValue(EditValuePostModeProperty); } set { SetValue(EditValuePostModeProperty, value); } }
        public int EditValuePostDelay { get { return (int)GetValue(EditValuePostDelayProperty); } set { SetValue(EditValuePostDelayProperty, value); } }
        public bool ShowNullText { get { return showNullText; } set { showNullText = value; CoerceValue(BackgroundProperty); } }
        public bool AutoComplete { get { return IsTextSearchEnabled; } set { IsTextSearchEnabled = value; } }
        public bool IsPopupOpen { get { return IsDropDownOpen; } set { IsDropDownOpen = value; } }
        /// <summary>
        /// ShowEditorButtons, DisplayMember and ValueMember are only stored in this stub and change
        /// nothing, unlike DevExpress, where they hide the editor buttons and choose which member
        /// of each item is shown and which is stored.
        /// </summary>
        public bool ShowEditorButtons { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public ScrollBarVisibility VerticalScrollBarVisibility { get { return ScrollViewer.GetVerticalScrollBarVisibility(this); } set { ScrollViewer.SetVerticalScrollBarVisibility(this, value); } }
        /// <summary>
        /// A list of its own, apart from ItemsSource.
        /// </summary>
        public new IList Items { get; } = new ArrayList();

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != TextProperty) return;
            CoerceValue(BackgroundProperty);
            postTimer.Stop();
            if (EditValuePostMode == PostMode.Immediate)
            {
                SetCurrentValue(EditValueProperty, Text);
                return;
            }
            postTimer.Interval = TimeSpan.FromMilliseconds(EditValuePostDelay);
            postTimer.Start();
        }
    }
}

namespace DevExpress.Xpf.Core
{
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager));

        /// <summary>
        /// Only stores the name in this stub; DevExpress applies the named theme to the element.
        /// </summary>
        public static void SetThemeName(DependencyObject d, string value)
        {
            d.SetValue(ThemeNameProperty, value);
        }
    }
}
