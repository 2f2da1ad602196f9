/*
 * Builds the main menu from a fixed category list and exposes it three ways: as categories, as one
 * flat list of items and as items grouped per category. InitializeSamples fills all three static
 * fields together from CreateSamples, and each getter calls it when its own field is null, so the
 * first read of any property builds all three. Initialize subscribes a culture-change handler that
 * rebuilds everything, which reads the item titles from Resx.AppResources again.
 */
using System;
using System.Collections.Generic;
using UXDivers.Artina.Shared;
using Xamarin.Forms;


namespace LanleRa
{
    /// <summary>
    /// Main menu.
    /// </summary>
    public static class InitializeMainMenu
    {

        static CultureChangeNotifier _notifier;

        /// <summary>
        /// Initialize.
        /// </summary>
        public static void Initialize()
        {
            _notifier = new CultureChangeNotifier();
            _notifier.CultureChanged += (sender, args) =>
            {
                InitializeSamples();
            };
        }

        /// <summary>
        /// InitializeSamples assigns all three caches together; nothing else here assigns them.
        /// </summary>
        private static List<MainMenu> _samplesCategoryList;

        private static List<InitializeMainMenuItems> _allSamples;

        private static List<SampleGroup> _samplesGroupedByCategory;


        /// <summary>
        /// Gets the categories list.
        /// </summary>
        /// <value>The categories list.</value>
        public static List<MainMenu> SamplesCategoryList
        {
            get
            {
                if (_samplesCategoryList == null)
                {
                    InitializeSamples();
                }
                return _samplesCategoryList;
            }
        }

        /// <summary>
        /// Gets all menu items.
        /// </summary>
        /// <value>All menu items.</value>
        public static List<InitializeMainMenuItems> AllSamples
        {
            get
            {
                if (_allSamples == null)
                {
                    InitializeSamples();
                }
                return _allSamples;
            }
        }

        /// <summary>
        /// Gets the menu items grouped by category.
        /// </summary>
        /// <value>The menu items grouped by category.</value>
        public static List<SampleGroup> SamplesGroupedByCategory
        {
            get
            {
                if (_samplesGroupedByCategory == null)
                {
                    InitializeSamples();
                }
                return _samplesGroupedByCategory;
            }
        }

        /// <summary>
        /// CreateSamples reads only index 5; an index outside 0 to 8 would throw
        /// IndexOutOfRangeException.
        /// </summary>
        static string[] _categoriesColors =
        {
            "#921243",  //red
            "#B31250",  //red
            "#CD195E",  //red
            "#56329A",  //purple
            "#6A40B9",  //purple
            "#7C4ECD",  //purple
            "#525ABB",  //blue
            "#5F7DD4",  //blue
            "#7B96E5"   //blue
        };

        /// <summary>
        /// Creates the samples.
        /// </summary>
        /// <returns>List of categories.</returns>
        public static List<MainMenu> CreateSamples()
        {



            // Returns a new list on each call: one category with an empty Name holding four items
            // in display order, each given a resource title, a page type, a thumbnail, an icon and
            // three false arguments.
            return new List<MainMenu>
            {
                new MainMenu
                {
                    Id = 0,
                    Name ="",
                    BackgroundColor = Color.FromHex(_categoriesColors[5]),
                    BackgroundImage = "dashboard_thumbnail_1.jpg",
                    Badge = 1,
                    Icon = GrialShapesFont.ShoppingCart,
                    SamplesList = new List<InitializeMainMenuItems>
                    {
                        
                        new InitializeMainMenuItems(Resx.AppResources.StringHome,typeof(DashboardPage), "dashboard_thumbnail_5.jpg",GrialShapesFont.Dashboard,false, false, false ),
                        new InitializeMainMenuItems(Resx.AppResources.MyRequests,typeof(EmployeeRequests),"dashboard_thumbnail_5.jpg",GrialShapesFont.Person,false,false, false),
                        new InitializeMainMenuItems(Resx.AppResources.IncomingRequests,typeof(EmployeeIncomingRequests),"dashboard_thumbnail_5.jpg",GrialShapesFont.Group,false, false , false),
                        new InitializeMainMenuItems(Resx.AppResources.AboutUs, typeof(AboutUsPage), "dashboard_thumbnail_5.jpg",GrialShapesFont.Public,false, false, false ) ,


                    }
                }


            };
        }   



        /// <summary>
        /// inits samples.
        /// </summary>
        public static void InitializeSamples()
        {
            // Fresh list instances are made before the loop, so a rebuild after a culture change
            // replaces the old contents instead of appending duplicates.
            _samplesCategoryList = CreateSamples();

            _allSamples = new List<InitializeMainMenuItems>();

            _samplesGroupedByCategory = new List<SampleGroup>();

            foreach (var category in _samplesCategoryList)
            {
                // ToUpper uses the current culture; a null Name would throw here, and the empty
                // Name from CreateSamples gives an empty group name.
                var uppercaseName = category.Name.ToUpper();

                var samplesGroup = new SampleGroup(uppercaseName);

                // Each item goes into both the flat list and its group, so the same object sits in
                // two lists; with one category of four items, AllSamples has 4 entries and
                // SamplesGroupedByCategory has 1 group of 4.
                foreach (var sample in category.SamplesList)
                {
                    _allSamples.Add(sample);
                    samplesGroup.Add(sample);
                }

                _samplesGroupedByCategory.Add(samplesGroup);
            }
        }
    }


    /// <summary>
    /// A list of menu items with a Name set once in the constructor, since the property has no
    /// setter.
    /// </summary>
    public class SampleGroup : List<InitializeMainMenuItems>
    {
        public SampleGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }


}
