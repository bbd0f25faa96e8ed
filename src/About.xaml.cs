/*
 * A page with no logic of its own; it only loads its markup.
 */
using Microsoft.Phone.Controls;

namespace WelleVex
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
