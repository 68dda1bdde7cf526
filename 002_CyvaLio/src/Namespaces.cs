// Namespaces that files import without using a member of them.
namespace CyvaLio.Actions { }
namespace CyvaLio.Controllers { }
namespace CyvaLio.Databases { }
namespace CyvaLio.Enums { }
namespace CyvaLio.Exceptions { }
namespace CyvaLio.Globalization { }
namespace CyvaLio.Helpers.SQLite { }
namespace CyvaLio.Interfaces { }
namespace CyvaLio.Resources.Layout.CustomerListItems { }
namespace CyvaLio.Services.AppServices { }
namespace CyvaLio.Services.Models.User { }
namespace CyvaLio.Services.PopupNotifications { }
namespace CyvaLio.Services.Security { }
namespace CyvaLio.Services.Settings { }
namespace CyvaLio.Services.SolneniaNetworking { }
namespace CyvaLio.ViewModels.Cells { }
namespace CyvaLio.ViewModels.Common { }
namespace CyvaLio.ViewModels.Profile { }
namespace CyvaLio.ViewModels.QuickReport.Simple { }
namespace CyvaLio.Views.Back_End { }
namespace CyvaLio.Views.BusinessBuild.Controls { }
namespace CyvaLio.Views.Common { }

// Imported with "using static", which needs a type.
namespace CyvaLio.Constants
{
    /// <summary>
    /// It has no members, so a using static of it imports nothing. Any public static member added
    /// here would become usable without qualification in every file that holds that directive.
    /// </summary>
    public static class Constants { }
}

namespace CyvaLio.Models.Enums
{
    /// <summary>
    /// Plays the same role as Constants above, for the Models.Enums namespace. Being static, it
    /// can't be instantiated or used as a base type.
    /// </summary>
    public static class TemplatedModels { }
}
