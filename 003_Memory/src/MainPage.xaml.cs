#pragma warning disable 1591

namespace Memory
{
    /// <summary>
    /// MainPage is the page for the application.
    /// </summary>
    public partial class MainPage : global::Microsoft.Phone.Controls.PhoneApplicationPage
    {
        /// <summary>
        /// CTOR of the MainPage class.
        /// </summary>
        public MainPage()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
