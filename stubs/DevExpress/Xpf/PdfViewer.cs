// Stand-in for the DevExpress PDF viewer (DevExpress.Xpf.PdfViewer, DevExpress.Xpf.DocumentViewer): a plain
// control that holds a PdfDocumentProcessor and shows its pages as rendered images in a scroll viewer.
// It asks RequestPassword for an encrypted file. Annotation and form editing are not rebuilt, so the
// annotation and form events are never raised.
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Mvvm;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.DocumentViewer;

namespace DevExpress.Xpf.DocumentViewer
{
    public interface IDocument { }

    public enum ZoomMode { ActualSize, PageLevel, FitToWidth, FitToVisible, Custom }
    public enum CommandBarStyle { None, Bars, Ribbon }
    public enum ScrollCommand { LineUp, LineDown, LineLeft, LineRight, PageUp, PageDown, Home, End }

    public class DocumentViewerPanel : StackPanel { }

    public class DocumentClosingEventArgs : EventArgs
    {
        public MessageBoxResult SaveDialogResult { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void DocumentClosingEventHandler(DependencyObject d, DocumentClosingEventArgs e);
}

namespace DevExpress.Xpf.PdfViewer
{
    public class RequestPasswordEventArgs : EventArgs
    {
        public RequestPasswordEventArgs(string path, int tryNumber) { Path = path; TryNumber = tryNumber; }
        public string Path { get; }
        public int TryNumber { get; }
        public SecureString Password { get; set; }
        public bool Handled { get; set; }
    }

    public class PdfDocumentState
    {
        internal PdfDocumentState(PdfDocumentProcessor processor) { Processor = processor; }
        internal PdfDocumentProcessor Processor { get; }
        public PdfDocument Document => Processor.Document;
        public bool IsDocumentModified { get; internal set; }
    }

    /// <summary>Loads a document, asking RequestPassword up to three times for an encrypted one.</summary>
    public class PdfDocumentViewModel : IDocument
    {
        public PdfDocumentState DocumentState { get; } = new(new PdfDocumentProcessor());

        public event EventHandler<RequestPasswordEventArgs> RequestPassword;

        internal void Load(object source)
        {
            string path = source as string ?? (source as FileStream)?.Name;
            byte[] bytes = source is Stream stream ? PdfDocumentProcessor.ReadAll(stream) : File.ReadAllBytes(path);
            try
            {
                DocumentState.Processor.Load(bytes, null);
                return;
            }
            catch (PdfIncorrectPasswordException) when (RequestPassword != null) { }
            for (int tryNumber = 1; tryNumber <= 3; tryNumber++)
            {
                var args = new RequestPasswordEventArgs(path, tryNumber);
                RequestPassword(this, args);
                if (!args.Handled || args.Password == null) break;
                try
                {
                    DocumentState.Processor.Load(bytes, new System.Net.NetworkCredential(string.Empty, args.Password).Password);
                    return;
                }
                catch (PdfIncorrectPasswordException) { }
            }
            throw new PdfIncorrectPasswordException();
        }
    }

    public class GetDocumentPasswordEventArgs : RoutedEventArgs
    {
        public GetDocumentPasswordEventArgs(string path, int tryCount) : base(PdfViewerControl.GetDocumentPasswordEvent)
        {
            Path = path;
            TryCount = tryCount;
        }
        public string Path { get; }
        public int TryCount { get; }
        public SecureString Password { get; set; }
    }

    public delegate void GetDocumentPasswordEventHandler(DependencyObject d, GetDocumentPasswordEventArgs e);

    public class PdfAnnotationCreatedEventArgs : EventArgs { }
    public class PdfAnnotationChangedEventArgs : EventArgs { }
    public class PdfAnnotationDeletingEventArgs : EventArgs { }
    public class PdfAnnotationGotFocusEventArgs : EventArgs { }
    public class FormFieldValueChangedEventArgs : EventArgs { }
    public delegate void PdfAnnotationCreatedEventHandler(DependencyObject d, PdfAnnotationCreatedEventArgs e);
    public delegate void PdfAnnotationDeletingEventHandler(DependencyObject d, PdfAnnotationDeletingEventArgs e);
    public delegate void FormFieldValueChangedEventHandler(DependencyObject d, FormFieldValueChangedEventArgs e);

    public class PdfThumbnailsViewerSettings : DependencyObject { public bool HideThumbnailsViewer { get; set; } }
    public class PdfAttachmentsViewerSettings : DependencyObject { public bool HideAttachmentsViewer { get; set; } }
    public class PdfOutlinesViewerSettings : DependencyObject { public bool HideOutlinesViewer { get; set; } }
    public class PdfMarkupToolsSettings { public string Author { get; set; } }

    public class PdfViewerControl : ContentControl
    {
        public static readonly RoutedEvent GetDocumentPasswordEvent = EventManager.RegisterRoutedEvent(
            "GetDocumentPassword", RoutingStrategy.Direct, typeof(GetDocumentPasswordEventHandler), typeof(PdfViewerControl));

        private readonly DXScrollViewer scrollViewer;
        private readonly DocumentViewerPanel panel = new();
        private object documentSource;
        private int currentPageNumber;
        private double zoomFactor = 1;

        public PdfViewerControl()
        {
            scrollViewer = new DXScrollViewer
            {
                Name = "PART_ScrollViewer", Content = panel,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, Background = Brushes.Gray
            };
            scrollViewer.ScrollChanged += (_, _) => currentPageNumber = PageAtViewportTop();
            Content = scrollViewer;
            ScrollCommand = new DelegateCommand<DocumentViewer.ScrollCommand>(Scroll);
        }

        public event GetDocumentPasswordEventHandler GetDocumentPassword
        {
            add => AddHandler(GetDocumentPasswordEvent, value);
            remove => RemoveHandler(GetDocumentPasswordEvent, value);
        }
        public event DocumentClosingEventHandler DocumentClosing;
        public event PdfAnnotationCreatedEventHandler AnnotationCreated;
        public event EventHandler<PdfAnnotationChangedEventArgs> AnnotationChanged;
        public event PdfAnnotationDeletingEventHandler AnnotationDeleting;
        public event FormFieldValueChangedEventHandler FormFieldValueChanged;
        public event EventHandler<PdfAnnotationGotFocusEventArgs> AnnotationGotFocus;

        /// <summary>
        /// The Hide flags in these settings are never read in this stub, which has no thumbnails,
        /// attachments or outlines pane at all; in DevExpress these settings control those panes.
        /// </summary>
        public PdfThumbnailsViewerSettings ThumbnailsViewerSettings { get; set; } = new();
        public PdfAttachmentsViewerSettings AttachmentsViewerSettings { get; set; } = new();
        public PdfOutlinesViewerSettings OutlinesViewerSettings { get; set; } = new();
        public PdfMarkupToolsSettings MarkupToolsSettings { get; } = new();
        /// <summary>
        /// CommandBarStyle, PageLayout, ZoomMode and AsyncDocumentLoad are only stored in this
        /// stub. It shows no command bar, stacks every page as an 800-wide image in one column, and
        /// loads on the calling thread. In DevExpress these properties set the bar, the page
        /// arrangement, the zoom and background loading.
        /// </summary>
        public CommandBarStyle CommandBarStyle { get; set; } = CommandBarStyle.Ribbon;
        public PdfPageLayout PageLayout { get; set; } = PdfPageLayout.OneColumn;
        public ZoomMode ZoomMode { get; set; } = ZoomMode.FitToWidth;
        public bool AsyncDocumentLoad { get; set; }
        public ICommand ScrollCommand { get; }

        public double ZoomFactor
        {
            get => zoomFactor;
            set
            {
                zoomFactor = value;
                panel.LayoutTransform = new ScaleTransform(value, value);
            }
        }

        public IDocument Document { get; private set; }

        private PdfDocumentProcessor Processor => (Document as PdfDocumentViewModel)?.DocumentState.Processor;

        public int PageCount => Processor?.Document?.Pages.Count ?? 0;

        protected virtual IDocument CreateDocument(object source) => new PdfDocumentViewModel();

        /// <summary>A file path or a stream; null closes the document. A load failure leaves no document.</summary>
        public object DocumentSource
        {
            get => documentSource;
            set
            {
                // Handlers get fresh arguments, and their SaveDialogResult and Handled are never
                // read back, so the document closes whatever a handler sets; in DevExpress a
                // Cancel result keeps the document open.
                if (Document != null) DocumentClosing?.Invoke(this, new DocumentClosingEventArgs());
                documentSource = value;
                Document = null;
                try
                {
                    if (value != null)
                    {
                        var document = (PdfDocumentViewModel)CreateDocument(value);
                        document.Load(value);
                        Document = document;
                    }
                }
                finally
                {
                    RenderPages();
                }
                CurrentPageNumber = PageCount > 0 ? 1 : 0;
            }
        }

        /// <summary>1-based; setting it scrolls that page into view.</summary>
        public int CurrentPageNumber
        {
            get => currentPageNumber;
            set
            {
                currentPageNumber = value;
                if (value >= 1 && value <= panel.Children.Count) ((FrameworkElement)panel.Children[value - 1]).BringIntoView();
            }
        }

        public void SaveDocument(Stream stream) => Processor?.SaveDocument(stream);

        public void ScrollToVerticalOffset(double offset) => scrollViewer.ScrollToVerticalOffset(offset);

        public void ScrollToHorizontalOffset(double offset) => scrollViewer.ScrollToHorizontalOffset(offset);

        public PdfDocumentFacade GetDocumentFacade() => new(Processor.Document.Pages
            .Select(page => new PdfPageFacade(page, () =>
            {
                ((PdfDocumentViewModel)Document).DocumentState.IsDocumentModified = true;
                RenderPages();
            })).ToList());

        /// <summary>
        /// The page position under a point given relative to this control; outside every page it is
        /// page 0 at (0, 0).
        /// </summary>
        public PdfDocumentPosition ConvertPixelToDocumentPosition(Point point)
        {
            for (int i = 0; i < panel.Children.Count; i++)
            {
                var image = (FrameworkElement)panel.Children[i];
                var inImage = TranslatePoint(point, image);
                if (inImage.X < 0 || inImage.Y < 0 || inImage.X > image.ActualWidth || inImage.Y > image.ActualHeight) continue;
                var page = Processor.Document.Pages[i];
                return new PdfDocumentPosition(i + 1, new PdfPoint(
                    inImage.X / image.ActualWidth * page.Width, (1 - inImage.Y / image.ActualHeight) * page.Height));
            }
            return new PdfDocumentPosition(0, new PdfPoint(0, 0));
        }

        private void RenderPages()
        {
            panel.Children.Clear();
            for (int pageNumber = 1; pageNumber <= PageCount; pageNumber++)
            {
                panel.Children.Add(new Image
                {
                    Source = ToBitmapSource(Processor.CreateBitmap(pageNumber, 1200)),
                    Width = 800, Margin = new Thickness(8), Stretch = Stretch.Uniform
                });
            }
        }

        internal static BitmapSource ToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            using var png = new MemoryStream();
            bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            bitmap.Dispose();
            return BitmapFrame.Create(new MemoryStream(png.ToArray()), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }

        private int PageAtViewportTop()
        {
            for (int i = 0; i < panel.Children.Count; i++)
            {
                var image = (FrameworkElement)panel.Children[i];
                if (image.TranslatePoint(new Point(0, image.ActualHeight), scrollViewer).Y > 0) return i + 1;
            }
            return PageCount;
        }

        private void Scroll(DocumentViewer.ScrollCommand command)
        {
            switch (command)
            {
                case DocumentViewer.ScrollCommand.LineUp: scrollViewer.LineUp(); break;
                case DocumentViewer.ScrollCommand.LineDown: scrollViewer.LineDown(); break;
                case DocumentViewer.ScrollCommand.LineLeft: scrollViewer.LineLeft(); break;
                case DocumentViewer.ScrollCommand.LineRight: scrollViewer.LineRight(); break;
                case DocumentViewer.ScrollCommand.PageUp: scrollViewer.PageUp(); break;
                case DocumentViewer.ScrollCommand.PageDown: scrollViewer.PageDown(); break;
                case DocumentViewer.ScrollCommand.Home: scrollViewer.ScrollToHome(); break;
                case DocumentViewer.ScrollCommand.End: scrollViewer.ScrollToEnd(); break;
            }
        }
    }
}

namespace DevExpress.Xpf.PdfViewer.Helpers
{
    public enum PdfViewerStringId { PasswordIncorrect, GetPasswordDialogText }

    public static class PdfViewerLocalizer
    {
        /// <summary>
        /// Every id other than PasswordIncorrect gives the same fixed English text here; the
        /// DevExpress localizer returns a string for each id in the current culture.
        /// </summary>
        public static string GetString(PdfViewerStringId id) => id switch
        {
            PdfViewerStringId.PasswordIncorrect => "The password is incorrect. Please make sure that Caps Lock is not enabled.",
            _ => "Enter the password to open {0}"
        };
    }
}

namespace DevExpress.Xpf.PdfViewer.UI
{
    /// <summary>
    /// A password box with an OK button; OK writes the password into the DataContext's Password
    /// property and closes the dialog.
    /// </summary>
    public class PasswordControl : StackPanel
    {
        public PasswordControl()
        {
            Margin = new Thickness(12);
            var box = new PasswordBox { Width = 240, Margin = new Thickness(0, 0, 0, 8) };
            var ok = new Button { Content = "OK", Width = 80, IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (_, _) =>
            {
                DataContext?.GetType().GetProperty("Password")?.SetValue(DataContext, box.SecurePassword);
                Window.GetWindow(this)?.Close();
            };
            Children.Add(box);
            Children.Add(ok);
            Loaded += (_, _) => box.Focus();
        }
    }
}
