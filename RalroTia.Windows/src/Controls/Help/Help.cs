/*
 * Routes the WPF Help command from any FrameworkElement to a compiled help file or to a web page
 * chosen by region. A static constructor binds ApplicationCommands.Help at class level. Executed
 * asks FindFilename for a target, sends names ending in .chm to Show_chm and anything else to
 * Show_url. Show_chm picks a help navigator from the command parameter or, by default, from a
 * Keyword attached property on the source element or its visual ancestors.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MessageBox = System.Windows.MessageBox;

namespace RalroTia.Windows.Controls.Help
{
    public static class Help
    {
    #region Constructors

        /// <summary>
        /// Runs once, before the first use of any static member of Help (such as setting Filename
        /// or Keyword from XAML), so the class binding covers every FrameworkElement from then on.
        /// </summary>
        static Help()
        {
            CommandManager.RegisterClassCommandBinding(
                typeof(FrameworkElement),
                new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));
        }

    #endregion

    #region Filename

        public static readonly DependencyProperty FilenameProperty =
            DependencyProperty.RegisterAttached(
            "Filename", typeof(string), typeof(Help));

        public static string GetFilename(DependencyObject d)
        {
            return (string)d.GetValue(FilenameProperty);
        }

        public static void SetFilename(DependencyObject d, string value)
        {
            d.SetValue(FilenameProperty, value);
        }

    #endregion

    #region Keyword

        /// <summary>
        /// Show_chm reads it on the command's original source and FindKeyword reads it on each
        /// visual ancestor; a null value means unset and the search goes on, while an empty string
        /// stops the search.
        /// </summary>
        public static readonly DependencyProperty KeywordProperty =
            DependencyProperty.RegisterAttached(
            "Keyword", typeof(string), typeof(Help));

        public static string GetKeyword(DependencyObject d)
        {
            return (string)d.GetValue(KeywordProperty);
        }

        public static void SetKeyword(DependencyObject d, string value)
        {
            d.SetValue(KeywordProperty, value);
        }

    #endregion
        public static void Show(string topic_IDs)
        {
            System.Windows.Forms.Help.ShowHelp(new System.Windows.Forms.Control(), Help.FindFilename(null), System.Windows.Forms.HelpNavigator.TopicId, topic_IDs);
        }

    #region Handlers

        /// <summary>
        /// FindFilename returns a non-empty string on every path, so the command is enabled
        /// whenever the sender is a FrameworkElement; for any other sender CanExecute stays false.
        /// </summary>
        static void CanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            var targetElement = sender as FrameworkElement;

            if (targetElement != null)
            {
                // If no Filename, execute never and make command disabled:
                if (!string.IsNullOrEmpty(FindFilename(targetElement)))
                    args.CanExecute = true;
            }
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs args)
        {
            string url = FindFilename(null);

            // Matches only names ending exactly in lowercase .chm: "guide.chm" goes to Show_chm,
            // while "guide.CHM" or "guide.chm.txt" go to Show_url.
            Match m = Regex.Match(url, @".*\.chm\z");

            if (m.Success)
            {
                Help.Show_chm(sender, args);
            }
            else
            {
                Help.Show_url(url);
            }
        }

        private static void Show_chm(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // e.Source is the object at which point the
                // event was targeted.
                // The Source is not always the element you
                // think should be first in line:
                DependencyObject dObj = args.OriginalSource as DependencyObject;

                // A null parameter becomes the empty string, which falls to the default case so
                // keyword lookup runs.
                string actionPerformed = string.Empty;
                if (args.Parameter != null)
                {
                    actionPerformed = args.Parameter.ToString();
                }

                // The parameter strings are compared case-sensitively; "search" does not open the
                // Find page but falls through to keyword lookup.
                switch (actionPerformed)
                {
                    case "Search":
                        System.Windows.Forms.Help.ShowHelp(new System.Windows.Forms.Control(), Help.FindFilename(dObj), System.Windows.Forms.HelpNavigator.Find, "");
                        break;
                    case "Index":
                        System.Windows.Forms.Help.ShowHelp(new System.Windows.Forms.Control(), Help.FindFilename(dObj), System.Windows.Forms.HelpNavigator.Index);
                        break;
                    case "Content":
                        System.Windows.Forms.Help.ShowHelp(new System.Windows.Forms.Control(), Help.FindFilename(dObj), System.Windows.Forms.HelpNavigator.TableOfContents);
                        break;
                    default:
                        // This assumes the first thing with a keyword defined
                        // is the element in which the user made the request:
                        // Find the help keyword for this element. (keyword from IDE)
                        string keyword = Help.GetKeyword(dObj);
                        if (keyword == null)
                        {
                            // Only a null keyword on the original source triggers the ancestor
                            // search, which starts at the sender's parent rather than at the
                            // sender itself.
                            keyword = Help.FindKeyword(sender as DependencyObject);
                        }

                        // Keyword should be the url to a valid location in the
                        // document file specified by Filename (see FindFilename())
                        if (!string.IsNullOrEmpty(keyword))
                        {
                            int TopicID;
                            // If the keyword is a number, treat is as a TopicID
                            if (Int32.TryParse(keyword, out TopicID))
                            {
                                System.Windows.Forms.Help.ShowHelp(new System.Windows.Forms.Control(), Help.FindFilename(null), System.Windows.Forms.HelpNavigator.TopicId, TopicID.ToString());
                            }
                            else // otherwise treat as HTML file
                            {
                                // This launches a new window on the first press
                                System.Windows.Forms.Help.ShowHelp(new System.Windows.Forms.Control(), Help.FindFilename(dObj), keyword);
                            }
                        }
                        else
                        {
                            //use default keyword of targetElement
                            System.Windows.Forms.Help.ShowHelp(new System.Windows.Forms.Control(), Help.FindFilename(dObj));
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception while resolving the keyword or opening help is reported in an
                // error box instead of escaping the command handler.
                MessageBox.Show(ex.Message, "RalroTia", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private static void Show_url(string url)
        {
            Process.Start(url);
        }
    #endregion

    #region Helpers

        /// <summary>
        /// Recursively climbs from sender's parent and returns the first non-null Keyword; a null
        /// sender, or reaching the root with none set, yields an empty string.
        /// </summary>
        private static string FindKeyword(DependencyObject sender)
        {
            DependencyObject obj = sender as DependencyObject;

            if (obj != null)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(obj);

                if (parent != null)
                {
                    string keyword = Help.GetKeyword(parent);

                    return keyword == null ? Help.FindKeyword(parent) : keyword;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The sender argument is not used: the result depends only on the Region value under
        /// SplashScreen in the settings, so every element gets the same target.
        /// </summary>
        private static string FindFilename(DependencyObject sender)
        {
            RalroTia.Contracts.ERegion region;

            // Enum.TryParse here is case-sensitive and also accepts numeric text, so any number
            // parses and takes the default branch unless it equals one of the two named regions.
            bool enumOk = Enum.TryParse(SellaVia.Setting.GetValue("SplashScreen", "Region", string.Empty).ToString(), out region);

            if (enumOk)
            {
                switch (region)
                {
                    case RalroTia.Contracts.ERegion.UnitedKingdom:
                        return "https://www.vendor-uk.example/resources/design-software";
                    case RalroTia.Contracts.ERegion.Australia:
                        return "https://www.vendor-au.example/downloads/design-software";
                    default:
                        return "https://www.vendor-uk.example/resources/design-software";
                }
            }

            // If no region found return default url
            return "https://www.vendor-uk.example/resources/design-software";
        }

    #endregion
    }
}
