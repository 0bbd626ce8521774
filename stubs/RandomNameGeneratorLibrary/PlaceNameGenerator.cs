// Stand-in for the RandomNameGeneratorLibrary package (not served by any registry): picks random
// place names from a small built-in list, for the sample congregation generator.
namespace RandomNameGeneratorLibrary
{
    public class PlaceNameGenerator
    {
        private static readonly string[] PlaceNames =
        {
            "Ashford", "Bayside", "Beacon Hill", "Birchwood", "Bridgeport", "Brookfield", "Cedar Grove", "Clearwater", "Crestview", "Daleview",
            "Eastbrook", "Elmwood", "Fairhaven", "Fairview", "Fernhill", "Glenwood", "Greenfield", "Hampton", "Harborview", "Hawthorne",
            "Highland", "Hillcrest", "Kingsbridge", "Lakeside", "Larkspur", "Maplewood", "Meadowbrook", "Millbrook", "Newfield", "Northgate",
            "Oakdale", "Oakridge", "Pinecrest", "Redwood", "Ridgeway", "Riverside", "Rosedale", "Springfield", "Stonebridge", "Sunnyvale",
            "Thornbury", "Valleyview", "Westbrook", "Westfield", "Whitehaven", "Willowdale", "Windermere", "Woodland", "Woodside", "Yarrow"
        };

        public string GenerateRandomPlaceName() => PersonNameGenerator.Pick(PlaceNames);
    }
}
