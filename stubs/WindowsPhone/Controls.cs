// Stands in for the phone's SDK: Silverlight's controls, shapes and media types, as far as the app and its views use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using SkiaSharp;

namespace System.Windows.Controls
{
    public class SelectionChangedEventArgs : RoutedEventArgs { }
    public class TextChangedEventArgs : RoutedEventArgs { }

    public class Control : FrameworkElement
    {
        public bool IsEnabled = true;
    }

    public class ContentControl : Control
    {
        public object Content;
    }

    public class UserControl : Control
    {
        public UIElement Content;
    }

    public class Panel : FrameworkElement
    {
        public readonly List<UIElement> Children = new();
        public Brush Background;
    }

    public class StackPanel : Panel { }
    public class Grid : Panel { }

    public class Border : FrameworkElement
    {
        public UIElement Child;
        public Brush Background;
    }

    public class TextBlock : FrameworkElement
    {
        public string Text;
    }

    public class TextBox : Control
    {
        string text = "";
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set { if (text == value) return; text = value; TextChanged?.Invoke(this, new TextChangedEventArgs()); }
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source;
    }

    public class Button : ButtonBase { }
    public class CheckBox : ToggleButton { }

    /// <summary>Checking one unchecks the others of its group: those with its GroupName in the same view.</summary>
    public class RadioButton : ToggleButton
    {
        static readonly List<RadioButton> all = new();
        internal object Scope;
        public string GroupName;

        public RadioButton() => all.Add(this);

        /// <summary>
        /// This override sets IsChecked without calling ButtonBase.OnClick, so clicking a radio
        /// button here raises no Click event; in Silverlight, clicking a RadioButton also raises
        /// Click.
        /// </summary>
        internal override void OnClick() => IsChecked = true;

        protected override void OnChecked()
        {
            foreach (var other in all.Where(r => r != this && r.Scope == Scope && r.GroupName == GroupName))
                other.IsChecked = false;
        }
    }

    public class ItemsControl : Control
    {
        public readonly List<object> Items = new();
        public string DisplayMemberPath;
        IEnumerable itemsSource;

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set { itemsSource = value; OnItemsSourceChanged(); }
        }

        protected virtual void OnItemsSourceChanged() { }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;
        internal virtual void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class ToggleButton : ButtonBase
    {
        bool? isChecked = false;
        public event EventHandler<RoutedEventArgs> Checked, Unchecked;

        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                // Setting IsChecked to null raises Unchecked here; Silverlight's ToggleButton
                // raises Indeterminate for null.
                if (value == true) OnChecked();
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }

        internal override void OnClick() { IsChecked = IsChecked != true; base.OnClick(); }
        protected virtual void OnChecked() { }
    }

    public class Selector : ItemsControl
    {
        int selectedIndex = -1;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public int SelectedIndex
        {
            get => selectedIndex;
            set { if (selectedIndex == value) return; selectedIndex = value; SelectionChanged?.Invoke(this, new SelectionChangedEventArgs()); }
        }

        public object SelectedItem => selectedIndex < 0 ? null : (ItemsSource?.Cast<object>() ?? Items).ElementAt(selectedIndex);
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill;
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new() { A = a, R = r, G = g, B = b };
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public abstract class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public Color Color;
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) => Color = color;
    }

    public abstract class ImageSource : DependencyObject { }
    public abstract class Transform : DependencyObject { }

    public class TranslateTransform : Transform { }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard : DependencyObject
    {
        public void Begin() { } // animates nothing
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource { }

    public class BitmapImage : BitmapSource
    {
        public Uri UriSource;
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) => UriSource = uriSource;

        /// <summary>The image's file: an absolute file path, or a path (/Assembly;component/...) among the app's files.</summary>
        internal string FilePath => UriSource.IsAbsoluteUri ? UriSource.LocalPath
            : Path.Combine(AppContext.BaseDirectory, UriSource.OriginalString.Split(";component/").Last().TrimStart('/'));
    }

    public class WriteableBitmap : BitmapSource
    {
        internal readonly SKBitmap Pixels;
        public WriteableBitmap(int pixelWidth, int pixelHeight) => Pixels = new SKBitmap(pixelWidth, pixelHeight);

        /// <summary>Draws a Rectangle's SolidColorBrush fill or an Image's BitmapImage into the pixels, at their size.</summary>
        public void Render(UIElement element, Transform transform)
        {
            // The transform argument is ignored and only the element itself is drawn, at the
            // origin; Silverlight's WriteableBitmap.Render draws the element and its children with
            // the transform applied.
            var area = SKRect.Create((float)((FrameworkElement)element).Width, (float)((FrameworkElement)element).Height);
            using var canvas = new SKCanvas(Pixels);
            if (element is Shapes.Rectangle { Fill: SolidColorBrush fill })
                canvas.DrawRect(area, new SKPaint { Color = new SKColor(fill.Color.R, fill.Color.G, fill.Color.B, fill.Color.A) });
            if (element is Controls.Image { Source: BitmapImage source })
            {
                using var image = SKImage.FromEncodedData(source.FilePath);
                canvas.DrawImage(image, area, new SKSamplingOptions(SKFilterMode.Linear));
            }
        }

        /// <summary>
        /// Does nothing, since Render draws into the pixels at once; in Silverlight, Invalidate is
        /// needed before rendered content shows in the bitmap.
        /// </summary>
        public void Invalidate() { }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using var resized = bitmap.Pixels.Resize(new SKImageInfo(targetWidth, targetHeight), new SKSamplingOptions(SKFilterMode.Linear));
            using var image = SKImage.FromBitmap(resized);
            image.Encode(SKEncodedImageFormat.Jpeg, quality).SaveTo(targetStream);
        }
    }
}
