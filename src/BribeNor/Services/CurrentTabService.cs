/*
 * Manages one document tab, switching it between a PDF viewer mode and a page-organizer mode and
 * tracking whether it has unsaved changes. The constructor wires services and view models, and
 * Init must run next, because it builds the tab's view and subscribes to the viewer's events.
 * Every other member that touches the view relies on that. The organizer edits a
 * PdfDocumentProcessor copied from the viewer's content, and that copy is written back to the
 * viewer when leaving the organizer with changes or when saving. Each change to ToSave or to the
 * current mode is pushed to the header label, both view models and the shared general container.
 */
using BribeNor.Enums;
using BribeNor.Helpers;
using BribeNor.Services.Preferences;
using DevExpress.Mvvm;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.PdfViewer;
using Microsoft.Extensions.DependencyInjection;
using MyPdfEditor.Views;
using System;
using System.Security;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;
using System.IO;
using NLog;

namespace BribeNor.Services
{
    public class CurrentTabService : ICurrentTabService
    {
        #region dependency services

        /// <summary>
        /// Bound as the tab item's DataContext in the constructor; it renders the header label
        /// built from FilePath and the untitled counter.
        /// </summary>
        public MyTabViewModel MyTabViewModel { get; set; } = new();

        /// <summary>
        /// Set by Init (OnlyInMemory for a null or empty path, WithPath otherwise) and read by
        /// ShowOrganizeView to choose how the organizer's processor is built.
        /// </summary>
        private MyPdfType myPdfType = MyPdfType.OnlyInMemory; //if created its OnlyInMemory

        private DXTabItem dxTabItem;
        private MyTabView myTabView;

        private IMainWindowsService mainWindowsService;

        private IMyPdfStreamHelper myPdfStreamHelper;

        private ILoadSaveHelper saveHelper;
        private IGeneralContainer generalContainer;

        private IPreferencesService preferencesService;
        private IMessageHelper messageHelper;

        #endregion
        /// <summary>
        /// Processor the organizer edits. ShowOrganizeView builds it from the viewer's content or
        /// as an empty document, ShowViewerFromOrganize disposes it and sets it to null, and
        /// SaveFile may rebuild it for a newly created file.
        /// </summary>
        private PdfDocumentProcessor mainPdfDocumentProcessor;

        private MyTabCurrentView myTabCurrentView;

        #region Attributes

        private bool toSave;

        private MyExtraPdfFileAttributes MyExtraPdfFileAttributes { get; set; } = new();

        /// <summary>
        /// With the same number as the Tab (added to 'Untitled' label TabHeader)
        /// </summary>
        public static int PdfWithoutPathNumber;

        #endregion

        /// <summary>
        /// Services are resolved from the application container rather than injected; the ! only
        /// silences nullability, so an unregistered service leaves a null field. The two page view
        /// models receive this instance and exist before Init runs.
        /// </summary>
        public CurrentTabService(DXTabItem dxTabItem)
        {
            this.dxTabItem = dxTabItem;

            messageHelper = App.DependencyContainer.GetService<IMessageHelper>()!;
            mainWindowsService = App.DependencyContainer.GetService<IMainWindowsService>()!;
            myPdfStreamHelper = App.DependencyContainer.GetService<IMyPdfStreamHelper>()!;
            saveHelper = App.DependencyContainer.GetService<ILoadSaveHelper>()!;
            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>()!;
            preferencesService = App.DependencyContainer.GetService<IPreferencesService>()!;

            MyTabViewModel.SetTabItem(dxTabItem);

            this.MyTabViewViewerViewModel = new MyTabViewViewerViewModel(this);
            this.MyTabViewOrganizeViewModel = new MyTabViewOrganizeViewModel(this);

            dxTabItem.DataContext = MyTabViewModel;
        }

        public string? Header => dxTabItem.Header as string;

        public DateTime? Created { get; set; }

        /// <summary>
        /// Stream handed to the viewer as its DocumentSource. It is replaced by the stream each
        /// successful save returns, passed to the save helper, and disposed in Dispose.
        /// </summary>
        private FileStream? fileStream;

        public MyTabCurrentView MyTabCurrentView
        {
            get => myTabCurrentView;
            // Every assignment, even of the same value, republishes the mode to the general
            // container so shared UI state follows this tab.
            set
            {
                myTabCurrentView = value;
                PropertyMyTabCurrentViewChanged(value);
            }
        }

        private void PropertyMyTabCurrentViewChanged(MyTabCurrentView myTabCurrentView)
        {
            generalContainer.SetMyTabCurrentViewState(myTabCurrentView);
        }

        public void SetMainPdfDocumentProcessor(PdfDocumentProcessor? newPdfDocumentProcessor)
        {
            // The ! only silences the compiler; passing null stores null.
            this.mainPdfDocumentProcessor = newPdfDocumentProcessor!;
        }

        /// <summary>
        /// To have control, you shouldn't be able to change it
        /// </summary>
        public bool ToSave
        {
            get => toSave;
            // Setting true also clears NotSavedNewlyCreatedFile, while setting false leaves it as
            // it is; both cases refresh the header, both view models and the general container.
            set
            {
                toSave = value;
                if (toSave)
                {
                    NotSavedNewlyCreatedFile = false;
                }
                PropertyToSaveChanged(value);

            }
        }

        /// <summary>
        /// Within this class it is only cleared, through ToSave; SaveFile reads it to pick between
        /// saving the organizer's processor and rebuilding it from the viewer.
        /// </summary>
        public bool NotSavedNewlyCreatedFile { get; set; }

        private void PropertyToSaveChanged(bool toSave)
        {
            // The header uses the current FilePath, so callers that change the path must set it
            // before ToSave, or refresh the label again, for the new name to appear.
            MyTabViewModel.SetHeaderLabel(FilePath, PdfWithoutPathNumber, toSave);

            MyTabViewViewerViewModel.SetToSaveStatus(toSave);
            MyTabViewOrganizeViewModel.SetToSaveStatus(toSave);

            generalContainer.SetToSaveState(toSave);
        }


        public MyTabViewViewerViewModel MyTabViewViewerViewModel { get; set; }

        public MyTabViewOrganizeViewModel MyTabViewOrganizeViewModel { get; set; }

        public string? FilePath { get; set; }

        /// <summary>
        /// The tab's file path; null or empty for a document that has not been saved yet.
        /// </summary>
        public string? GetCurrentPath()
        {
            return FilePath;
        }

        public FileStream? GetCurrentFileStream()
        {
            return fileStream;
        }

        public DXTabItem GetCurrentDxTabItem()
        {
            return dxTabItem;
        }

        public MyTabView GetCurrentMyTabView()
        {
            return myTabView;
        }

        /// <summary>
        /// Create DxTabItem, MyTabView, MyViewerView, MyOrganizeView
        /// </summary>
        /// <param name="filePath"></param>
        public void Init(string? filePath, MyTabCurrentView requestedTabCurrentView)
        {
            // Splash screens are closed both before and after setup so a wait indicator never
            // stays over the new tab.
            SplashScreenManager.CloseAll(true);

            FilePath = filePath;

            // A null or empty path means an untitled in-memory document and consumes the next
            // untitled number.
            if (string.IsNullOrEmpty(filePath))
            {
                myPdfType = MyPdfType.OnlyInMemory;
                PdfWithoutPathNumber++;
            }
            else
            {
                myPdfType = MyPdfType.WithPath;
            }

            myTabView = new();
            myTabView.CurrentTabService = this;

            MyTabViewModel.SetHeaderLabel(filePath, PdfWithoutPathNumber, false);

            dxTabItem.Content = myTabView;

            // Path.GetFileName returns null for a null path, so untitled tabs get no tooltip.
            dxTabItem.ToolTip = System.IO.Path.GetFileName(filePath);


            //MyViewerView
            myTabView.MyPdfViewerControl.DataContext = MyTabViewViewerViewModel;

            // PasswordApplied is assigned rather than subscribed, so it is not detached in
            // Dispose, unlike the events below.
            myTabView.MyPdfViewerControl.PasswordApplied = PasswordAppliedToDocument;
            myTabView.MyPdfViewerControl.Loaded += MyPdfViewerControl_Loaded;
            myTabView.MyPdfViewerControl.GetDocumentPassword += MyPdfViewerControl_GetDocumentPassword;
            myTabView.MyPdfViewerControl.DocumentClosing += MyPdfViewerControl_DocumentClosing;

            myTabView.MyPdfViewerControl.AnnotationCreated += MyPdfViewerControl_AnnotationCreated;
            myTabView.MyPdfViewerControl.AnnotationChanged += MyPdfViewerControl_AnnotationChanged;
            myTabView.MyPdfViewerControl.AnnotationDeleting += MyPdfViewerControl_AnnotationDeleting;
            myTabView.MyPdfViewerControl.FormFieldValueChanged += MyPdfViewerControl_FormFieldValueChanged;
            myTabView.MyPdfViewerControl.AnnotationGotFocus += MyPdfViewerControl_AnnotationGotFocus;
            myTabView.MyPdfViewerControl.LostFocus += MyPdfViewerControl_LostFocus;

            // Save-as is enabled from the start, even for an empty untitled tab.
            generalContainer.SetToSaveState(ToSave);
            generalContainer.SetToSaveAsState(true);

            // The mode is published before any loading, so the general container already shows the
            // requested mode if loading fails.
            this.MyTabCurrentView = requestedTabCurrentView;

            // The viewer branch runs even without a path; ShowPdfViewer then loads nothing and
            // only applies preferences.
            if (requestedTabCurrentView == MyTabCurrentView.Viewer)
            {
                ShowPdfViewer(filePath);
            }
            else
            {
                // A file opened straight into the organizer is loaded into the viewer first, since
                // the organizer copies its pages from there.
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    ShowPdfViewer(filePath);
                }
                ShowOrganizeView();
            }

            // Set after the first load so that GetDocumentPassword can later supply the remembered
            // password without prompting.
            this.MyExtraPdfFileAttributes.PasswordOk = true;

            SplashScreenManager.CloseAll(true);
        }

        /// <summary>
        /// Brings the viewer page to the front and, if a path is given, opens the file and shows
        /// it, then applies the user's viewer preferences. With synchronous loading the document is
        /// opened during the DocumentSource assignment, so load errors surface in the try below and
        /// Document is ready for reading CreationDate.
        /// </summary>
        public void ShowPdfViewer(string filePath)
        {
            myTabView.MyTabControl.ShowTabItem(myTabView.ViewerTabItem);

            myTabView.MyPdfViewerControl.Visibility = Visibility.Visible;
            myTabView.MyPdfViewerControl.AsyncDocumentLoad = false;

            bool shouldReturn = false;
            try
            {
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    fileStream = saveHelper.GetFileStream(filePath);
                    myTabView.MyPdfViewerControl.DocumentSource = fileStream;
                }
            }
            catch (PdfIncorrectPasswordException)
            {
                SplashScreenManager.CloseAll(true);

                mainWindowsService.DeleteTabFromControlAndList(dxTabItem);
                SplashScreenManager.CloseAll(true);

                shouldReturn = true;
            }
            catch (Exception e)
            {
                SplashScreenManager.CloseAll(true);

                mainWindowsService.DeleteTabFromControlAndList(dxTabItem);
                SplashScreenManager.CloseAll(true);

                messageHelper.ShowMessage(e.Message);
                shouldReturn = true;
            }

            SplashScreenManager.CloseAll(true);

            if (shouldReturn)
            {
                return;
            }

            // Preferences are applied on every successful call, including calls with no path.
            var viewerPreferences = preferencesService.GetPdfViewerGeneralPreferences();

            myTabView.MyPdfViewerControl.MarkupToolsSettings.Author = viewerPreferences.UserName;
            myTabView.MyPdfViewerControl.PageLayout = viewerPreferences.PdfPageLayout;

            myTabView.MyPdfViewerControl.ZoomMode = viewerPreferences.ZoomMode;
            // ZoomFactor is applied only for a custom zoom; the other modes size the page
            // themselves.
            if (viewerPreferences.ZoomMode == ZoomMode.Custom)
            {
                myTabView.MyPdfViewerControl.ZoomFactor = viewerPreferences.ZoomFactor;
            }

            if (myTabView.MyPdfViewerControl.Document is PdfDocumentViewModel documentViewModel)
            {
                // Created stays unchanged when the document has no creation date or Document is
                // not a PdfDocumentViewModel.
                if (documentViewModel.DocumentState.Document.CreationDate is not null)
                {
                    Created = documentViewModel.DocumentState.Document.CreationDate.Value.UtcDateTime;
                }
            }
        }


        /// <summary>
        /// Switches to the organizer, rebuilding its processor from the viewer on every call and
        /// selecting the page the viewer is on.
        /// </summary>
        public void ShowOrganizeView()
        {
            // The organize view is created once and reused on later switches.
            if (this.myOrganizePageView is null)
            {
                myOrganizePageView = new();
                myOrganizePageView.CurrentTabService = this;
                myTabView.OrganizingTabItem.Content = myOrganizePageView;
                myOrganizePageView.DataContext = MyTabViewOrganizeViewModel;

            }
            myTabView.MyTabControl.ShowTabItem(myTabView.OrganizingTabItem);

            // In-memory documents are always copied from the viewer. Documents with a path start
            // as a new empty document only when both the organizer's page list and the viewer have
            // no pages.
            if (this.myPdfType == MyPdfType.OnlyInMemory)
            {
                SplashScreenManager.CloseAll(true);

                MemoryStream? memoryStream = myPdfStreamHelper.GetNewMemoryStream(myTabView.MyPdfViewerControl);

                mainPdfDocumentProcessor = myPdfStreamHelper.GetNewPdfDocumentProcessor(memoryStream);

                myOrganizePageView.InitWithPdfDocumentProcessor(mainPdfDocumentProcessor, false);

                SplashScreenManager.CloseAll(true);
            }
            else //This is typeWithPath
            {
                SplashScreenManager.CloseAll(true);
                if (myOrganizePageView.PageList.Count == 0 && myTabView.MyPdfViewerControl.PageCount == 0)
                {
                    mainPdfDocumentProcessor = new PdfDocumentProcessor();
                    mainPdfDocumentProcessor.CreateEmptyDocument();
                }
                else
                {
                    MemoryStream? memoryStream = myPdfStreamHelper.GetNewMemoryStream(myTabView.MyPdfViewerControl);
                    mainPdfDocumentProcessor = myPdfStreamHelper.GetNewPdfDocumentProcessor(memoryStream);
                }

                myOrganizePageView.InitWithPdfDocumentProcessor(mainPdfDocumentProcessor, false);
                SplashScreenManager.CloseAll(true);
            }

            this.MyTabCurrentView = MyTabCurrentView.Organizer;

            // CurrentPageNumber is 1-based. Viewer page 3 gives index 2, which is selected and
            // scrolled into view. A value of 0 gives -1 and is skipped. The index is used on
            // PageList directly, so PageList must hold at least that many entries.
            int currentViewerPageNumberIndex = myTabView.MyPdfViewerControl.CurrentPageNumber - 1; //0-baSed index

            if (currentViewerPageNumberIndex > -1)
            {
                GetMyOrganizePageView()!.SelectPages(currentViewerPageNumberIndex, 1);
                GetMyOrganizePageView()!.MyCardView.ScrollIntoView(GetMyOrganizePageView()!.PageList[currentViewerPageNumberIndex]);
            }
        }

        /// <summary>
        /// With applyChanges the organizer's processor is written back into the viewer. The
        /// processor is disposed and cleared either way, so the next ShowOrganizeView builds a
        /// fresh one.
        /// </summary>
        public void ShowViewerFromOrganize(bool applyChanges)
        {
            if (applyChanges)
            {
                myPdfStreamHelper.SetPdfViewerControlFromPdfDocumentProcessor(myTabView.MyPdfViewerControl, mainPdfDocumentProcessor, true);
            }

            mainPdfDocumentProcessor?.Dispose();
            mainPdfDocumentProcessor = null;

            myTabView.MyTabControl.ShowTabItem(myTabView.ViewerTabItem);

            this.MyTabCurrentView = MyTabCurrentView.Viewer;
        }


        #region PdfViewerEvents

        private void MyPdfViewerControl_Loaded(object sender, RoutedEventArgs e)
        {
            SplashScreenManager.CloseAll(true);
        }

        /// <summary>
        /// Offers the password remembered from an earlier apply when the viewer asks for one. The
        /// prompt is suppressed only once PasswordOk is true, which Init sets after its first load.
        /// </summary>
        private void MyPdfViewerControl_GetDocumentPassword(DependencyObject d, GetDocumentPasswordEventArgs e)
        {
            SplashScreenManager.CloseAll(true);
            if (this.MyExtraPdfFileAttributes.UserPassword is not null)
            {
                e.Password = this.MyExtraPdfFileAttributes.UserPassword;
                if (this.MyExtraPdfFileAttributes.PasswordOk)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Remembers the password the viewer accepted so later reloads and GetPdfPassword can use
        /// it.
        /// </summary>
        private void PasswordAppliedToDocument(SecureString password)
        {
            SplashScreenManager.CloseAll(true);
            this.MyExtraPdfFileAttributes.UserPassword = password;
        }

        /// <summary>
        /// Answers No to the viewer's own save prompt and marks it handled, so closing a document
        /// never saves through the viewer; saving goes through SaveFile and SaveAsFile.
        /// </summary>
        private void MyPdfViewerControl_DocumentClosing(DependencyObject d, DocumentClosingEventArgs e)
        {
            e.SaveDialogResult = MessageBoxResult.No;
            e.Handled = true;
        }

        /// <summary>
        /// Annotation and form-field edits mark the tab as changed.
        /// </summary>
        private void MyPdfViewerControl_AnnotationCreated(DependencyObject d, PdfAnnotationCreatedEventArgs e)
        {
            this.ToSave = true;
        }

        private void MyPdfViewerControl_AnnotationChanged(object sender, PdfAnnotationChangedEventArgs e)
        {
            this.ToSave = true;
        }

        /// <summary>
        /// A deleted annotation can no longer hold focus, so annotation focus is cleared along with
        /// marking the tab changed.
        /// </summary>
        private void MyPdfViewerControl_AnnotationDeleting(DependencyObject d, PdfAnnotationDeletingEventArgs e)
        {
            this.ToSave = true;
            MyTabViewViewerViewModel.SetAnnotationFocus(false);
        }

        private void MyPdfViewerControl_FormFieldValueChanged(DependencyObject d, FormFieldValueChangedEventArgs e)
        {
            this.ToSave = true;
        }

        private void MyPdfViewerControl_AnnotationGotFocus(object sender, PdfAnnotationGotFocusEventArgs e)
        {
            MyTabViewViewerViewModel.SetAnnotationFocus(true);
        }

        /// <summary>
        /// Any loss of focus on the viewer control clears the annotation-focus flag.
        /// </summary>
        private void MyPdfViewerControl_LostFocus(object sender, RoutedEventArgs e)
        {
            MyTabViewViewerViewModel.SetAnnotationFocus(false);
        }

        #endregion

        #region OrganizeViewSection
        /// <summary>
        /// Null until ShowOrganizeView first runs, which is why the accessors below use ?..
        /// </summary>
        MyOrganizePageView? myOrganizePageView;
        public MyOrganizePageView? GetMyOrganizePageView()
        {
            return myOrganizePageView;
        }

        public PdfViewerControl? GetPdfViewerControl()
        {
            // myTabView is set by Init, so this is valid only after Init.
            return myTabView.MyPdfViewerControl;
        }

        public CardView? GetMyCardView()
        {
            return myOrganizePageView?.MyCardView;
        }

        public PdfDocumentProcessor? GetOrganizeViewMainPdfProcessor()
        {
            // Returns the processor held by the organize page view, not this class's
            // mainPdfDocumentProcessor field.
            return myOrganizePageView?.GetMainPdfDocumentProcessor();
        }

        public string? GetFilePath()
        {
            return FilePath;
        }

        public void SetFilePath(string? filePath)
        {
            FilePath = filePath;
        }

        public void SetClipboardStateAndLabel(bool canPasteFromClipboard, string label)
        {
            MyTabViewOrganizeViewModel.SetClipboardStateAndLabel(canPasteFromClipboard, label);
        }

        #endregion


        /// <summary>
        /// In organizer mode, a document that already has viewer content and is not an unsaved new
        /// file is first written from the processor into the viewer, then saved like a viewer
        /// document. Otherwise the processor, rebuilt from the viewer for a new file, is saved to a
        /// location the helper chooses, and the method returns whether or not that succeeds.
        /// </summary>
        public void SaveFile(MyTabCurrentView tabCurrentView)
        {
            if (tabCurrentView == MyTabCurrentView.Organizer)
            {
                if (myTabView.MyPdfViewerControl.Document is not null && !myTabView.CurrentTabService.NotSavedNewlyCreatedFile)
                {
                    myPdfStreamHelper.SetPdfViewerControlFromPdfDocumentProcessor(myTabView.MyPdfViewerControl, mainPdfDocumentProcessor, true);
                }
                else
                {
                    if (myTabView.CurrentTabService.NotSavedNewlyCreatedFile)
                    {
                        MemoryStream? memoryStream = myPdfStreamHelper.GetNewMemoryStream(myTabView.MyPdfViewerControl);
                        mainPdfDocumentProcessor = myPdfStreamHelper.GetNewPdfDocumentProcessor(memoryStream);
                    }
                    (bool isNewSaved, string? newSaveFilePath, FileStream? newCreatedFileStream) = saveHelper.SaveNewFileToOtherLocation(this, mainPdfDocumentProcessor);

                    if (isNewSaved)
                    {
                        ToSave = false;

                        this.fileStream = newCreatedFileStream;
                        FilePath = newSaveFilePath;

                        // ToSave = false refreshed the header before FilePath changed, so it is
                        // refreshed again to show the new file name.
                        MyTabViewModel.SetHeaderLabel(FilePath, PdfWithoutPathNumber, false);
                    }
                    return;
                }
            }

            (bool isSaved, string? saveFilePath, FileStream? newFileStream) = saveHelper.SaveToTheSameLocation(this, myTabView.MyPdfViewerControl, FilePath, GetCurrentFileStream());

            if (isSaved)
            {
                ToSave = false;

                this.fileStream = newFileStream;
                FilePath = saveFilePath;
                return;

            }

            // A "saveas" path returned from a failed save hands off to SaveAsFile with the same
            // mode.
            if (saveFilePath == "saveas")
            {
                SaveAsFile(tabCurrentView);
            }
        }

        public void SaveAsFile(MyTabCurrentView tabCurrentView)
        {
            //if From organize -> pdfViewer first
            if (tabCurrentView == MyTabCurrentView.Organizer)
            {
                myPdfStreamHelper.SetPdfViewerControlFromPdfDocumentProcessor(myTabView.MyPdfViewerControl, mainPdfDocumentProcessor, true);
            }
            (bool isSaved, string? saveFilePath, FileStream? newFileStream) = saveHelper.SaveToOtherLocation(this, myTabView.MyPdfViewerControl, FilePath, GetCurrentFileStream());

            if (isSaved)
            {
                this.fileStream = newFileStream;
                // FilePath is assigned before ToSave is cleared so the header refresh done by
                // ToSave shows the new name. The recent-files menu is then rebuilt.
                FilePath = saveFilePath;

                ToSave = false;

                generalContainer.GetMainWindow()!.CreateMenusRecentFile();

            }
        }


        public PdfPropertiesForDataLayout GetPdfProperties()
        {
            return MyExtraPdfFileAttributes.PdfPropertiesForDataLayout;
        }

        /// <summary>
        /// Changing properties or the password marks the document as changed so they are written on
        /// the next save.
        /// </summary>
        public void SetPdfProperties(PdfPropertiesForDataLayout properties)
        {
            this.MyExtraPdfFileAttributes.PdfPropertiesForDataLayout = properties;
            ToSave = true;
        }

        public SecureString? GetPdfPassword()
        {
            return MyExtraPdfFileAttributes.UserPassword;
        }

        public void SetPdfPassword(SecureString userPassword)
        {
            this.MyExtraPdfFileAttributes.UserPassword = userPassword;
            ToSave = true;
        }

        /// <summary>
        /// Republishes this tab's save state, save-as state and mode to the general container when
        /// the tab is selected. In organizer mode save-as is enabled only if the card view shows at
        /// least one page, and the organize view is dereferenced with !.
        /// </summary>
        internal void TabIsSelected()
        {
            generalContainer.SetToSaveState(ToSave);

            if (MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                generalContainer.SetToSaveAsState(true);
            }
            else
            {
                if (GetMyCardView()!.DataControl.VisibleItems.Count > 0)
                {
                    generalContainer.SetToSaveAsState(true);
                }
                else
                {
                    generalContainer.SetToSaveAsState(false);
                }
            }

            generalContainer.SetMyTabCurrentViewState(MyTabCurrentView);


        }

        /// <summary>
        /// Detaches the handlers Init subscribed, then disposes the organize view and the file
        /// stream. It relies on Init having created myTabView.
        /// </summary>
        public void Dispose()
        {
            myTabView.MyPdfViewerControl.Loaded -= MyPdfViewerControl_Loaded;
            myTabView.MyPdfViewerControl.GetDocumentPassword -= MyPdfViewerControl_GetDocumentPassword;
            myTabView.MyPdfViewerControl.DocumentClosing -= MyPdfViewerControl_DocumentClosing;

            myTabView.MyPdfViewerControl.AnnotationCreated -= MyPdfViewerControl_AnnotationCreated;
            myTabView.MyPdfViewerControl.AnnotationChanged -= MyPdfViewerControl_AnnotationChanged;
            myTabView.MyPdfViewerControl.AnnotationDeleting -= MyPdfViewerControl_AnnotationDeleting;
            myTabView.MyPdfViewerControl.FormFieldValueChanged -= MyPdfViewerControl_FormFieldValueChanged;
            myTabView.MyPdfViewerControl.AnnotationGotFocus -= MyPdfViewerControl_AnnotationGotFocus;
            myTabView.MyPdfViewerControl.LostFocus -= MyPdfViewerControl_LostFocus;

            myOrganizePageView?.Dispose();
            fileStream?.Dispose();

            GC.Collect();                      //source of memory and thumbnail
            GC.WaitForPendingFinalizers();
            // The second pass collects objects that became unreachable only after their finalizers
            // ran in the first pass.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
