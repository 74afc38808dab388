/*
 * Reads the app's Microsoft Store license through StoreContext and mirrors it into the shared
 * container and the main window. Initialize binds the context to the main window handle,
 * subscribes to offline license changes and reads the license once; each later change reruns that
 * read. GetLicenseState sets LicenseMode and the container's trial or full flags, then updates the
 * title and purchase link on the UI thread. ShowTrialPeriodInformation needs the context that
 * Initialize sets.
 */
using BribeNor.Services;
using System;
using System.Threading.Tasks;
using System.Windows;
using Windows.Services.Store;
using Windows.UI.Popups;
using WinRT.Interop;

namespace BribeNor.Helpers
{
    public class TrialHelper
    {
        /// <summary>
        /// Becomes null when no store context or window handle is obtained, or when a license query
        /// in GetLicenseState throws.
        /// </summary>
        StoreContext storeContext;
        StoreAppLicense license;

        IGeneralContainer generalContainer;
        IMessageHelper messageHelper;
        
        public string ProductPrice { get; set; }
        /// <summary>
        /// Holds the last state text set by GetLicenseState, which is shown after the app name in
        /// the window title.
        /// </summary>
        public string LicenseMode { get; set; }

        public TrialHelper(IGeneralContainer generalContainer, IMessageHelper messageHelper)
        {
            this.generalContainer = generalContainer;
            this.messageHelper = messageHelper;
        }

        /// <summary>
        /// If no context or handle is obtained, or either step throws, storeContext stays null and
        /// the license read returns without changing anything; the method returns true whenever it
        /// completes.
        /// </summary>
        public async Task<bool> Initialize()
        {
            IntPtr hwnd = IntPtr.Zero;
            try
            {
                storeContext = StoreContext.GetDefault();

                if (storeContext != null)
                {
                    // EnsureHandle creates the window's Win32 handle if it doesn't exist yet, so
                    // this works before the window is shown.
                    hwnd = new System.Windows.Interop.WindowInteropHelper(generalContainer.GetMainWindow()).EnsureHandle();
                }

                if (hwnd == IntPtr.Zero)
                {
                    storeContext = null;
                }
            }
            catch (Exception)
            {
                storeContext = null;
            }

            if (storeContext != null)
            {
                // A desktop WPF app has to bind StoreContext to an owner window before store UI
                // such as the purchase dialog can appear.
                InitializeWithWindow.Initialize(storeContext, hwnd);
            }

            if (storeContext != null)
            {
                // Each offline license change reruns the license read, so the title and flags
                // follow it.
                storeContext.OfflineLicensesChanged += StoreContext_OfflineLicensesChanged;
            }

            await GetLicenseState();

            return true;
        }



        private async void StoreContext_OfflineLicensesChanged(StoreContext sender, object args)
        {
            await GetLicenseState();
        }

        /// <summary>
        /// Queries the license afresh each time; if the query throws, storeContext becomes null,
        /// and later calls return early without touching the flags or the window unless Initialize
        /// runs again.
        /// </summary>
        async Task GetLicenseState()
        {
            StoreAppLicense license = null;
            try
            {
                if (storeContext != null)
                {
                    license = await storeContext.GetAppLicenseAsync();
                }
            }
            catch (Exception)
            {
                storeContext = null;
            }

            if (storeContext == null)
                return;

            if (license == null)
                return;

            // An active trial sets TrialExpired from the days left, an active full license sets
            // FullLicense true, and an inactive one sets it false; the trial branch leaves
            // FullLicense as it was.
            if (license.IsActive)
            {
                if (license.IsTrial)
                {
                    LicenseMode = "Trial license";
                    TimeSpan? timeout = license.ExpirationDate - DateTime.Now;

                    // TimeSpan.Days truncates toward zero, so 12 hours past expiry gives 0, and
                    // TrialExpired stays false until a whole day has passed.
                    if (timeout.Value.Days < 0)
                    {
                        generalContainer.TrialExpired = true;
                    }
                    else
                    {
                        generalContainer.TrialExpired = false;
                    }
                }
                else
                {
                    LicenseMode = "Full license";
                    generalContainer.FullLicense = true;
                }
            }
            else
            {
                LicenseMode = "Inactive license";
                generalContainer.FullLicense = false;
            }

            // Window members may be touched only on the window's dispatcher thread; from any other
            // thread, such as a store event's, the same updates are queued through
            // Application.Current.Dispatcher and awaited.
            if (generalContainer.GetMainWindow().Dispatcher.CheckAccess())
            {
                generalContainer.GetMainWindow().Title = generalContainer.GetAppName() + " - " + LicenseMode;
                // The purchase link and its image hide only when FullLicense is true, and are
                // shown whenever it isn't.
                generalContainer.GetMainWindow().PurchaseHyperlinkEdit.Visibility = generalContainer.FullLicense == true ? Visibility.Collapsed : Visibility.Visible;
                generalContainer.GetMainWindow().PurchaseHyperlinkEditImage.Visibility = generalContainer.FullLicense == true ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    generalContainer.GetMainWindow().Title = generalContainer.GetAppName() + " - " + LicenseMode;
                    generalContainer.GetMainWindow().Title = generalContainer.GetAppName() + " - " + LicenseMode;
                    generalContainer.GetMainWindow().PurchaseHyperlinkEdit.Visibility = generalContainer.FullLicense == true ? Visibility.Collapsed : Visibility.Visible;
                    generalContainer.GetMainWindow().PurchaseHyperlinkEditImage.Visibility = generalContainer.FullLicense == true ? Visibility.Collapsed : Visibility.Visible;
                });
            }
        }

        /// <summary>
        /// Reads the license again instead of using LicenseMode, and uses storeContext without a
        /// null check, so Initialize must have set it.
        /// </summary>
        public async Task ShowTrialPeriodInformation()
        {
            StoreAppLicense license = await storeContext.GetAppLicenseAsync();

            if (license.IsActive)
            {
                if (license.IsTrial)
                {
                    // Days truncates toward zero, so 2.9 days left is shown as 2.
                    int remainingDays = (license.ExpirationDate - DateTime.Now).Days;
                    messageHelper.ShowMessage($"You can use this app for {remainingDays} more days before the trial period ends.");
                }
                else
                {
                    messageHelper.ShowMessage($"You have a full license. The trial time is not meaningful.");
                }
            }
            else
            {
                messageHelper.ShowMessage($"You don't have a license. The trial time can't be determined.");
            }
        }

        /// <summary>
        /// With no context or product result, or with an ExtendedError, the store web address is
        /// handed to the shell to open and nothing else happens.
        /// </summary>
        public async Task PurchaseFullLicense()
        {
            StoreProductResult productResult = null;
            if (storeContext != null)
            {
                productResult = await storeContext.GetStoreProductForCurrentAppAsync();
            }

            if (productResult == null || productResult.ExtendedError != null)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "https://www.microsoft.com/store/apps/STORE_PRODUCT_ID",
                    UseShellExecute = true
                });
                return;
            }

            StoreAppLicense license = await storeContext.GetAppLicenseAsync();

            // Only a trial license leads to a purchase request; any other license is reported as
            // already bought and sets FullLicense true.
            if (license.IsTrial)
            {
                StorePurchaseResult result = await productResult.Product.RequestPurchaseAsync();
                if (result.ExtendedError != null)
                {
                    messageHelper.ShowMessage($"Purchase failed: ExtendedError: {result.ExtendedError.Message}");
                }
                else
                {
                    switch (result.Status)
                    {
                        // AlreadyPurchased sets FullLicense at once instead of waiting for a
                        // license read.
                        case StorePurchaseStatus.AlreadyPurchased:
                            messageHelper.ShowMessage("You already bought this app and have a fully-licensed version.");
                            generalContainer.FullLicense = true;
                            break;
                        // Success shows no message and leaves FullLicense to the next license
                        // read.
                        case StorePurchaseStatus.Succeeded:
                            break;
                        case StorePurchaseStatus.NotPurchased:
                            messageHelper.ShowMessage("Product was not purchased, it may have been canceled.");
                            break;
                        case StorePurchaseStatus.NetworkError:
                            messageHelper.ShowMessage("Product was not purchased due to a Network Error.");
                            break;
                        case StorePurchaseStatus.ServerError:
                            messageHelper.ShowMessage("Product was not purchased due to a Server Error.");
                            break;
                        default:
                            messageHelper.ShowMessage("Product was not purchased due to an Unknown Error.");
                            break;
                    }
                }
            }
            else
            {
                messageHelper.ShowMessage("You already bought this app and have a fully-licensed version.");
                generalContainer.FullLicense = true;
            }
        }
    }
}
