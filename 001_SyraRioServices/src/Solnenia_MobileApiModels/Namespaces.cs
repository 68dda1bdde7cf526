// Namespaces that files import without using a member of them.
namespace Solnenia { }
namespace Solnenia_MobileApiModels.Rank { }
namespace Solnenia_MobileApiModels.Services { }
