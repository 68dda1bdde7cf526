// Namespaces that files import without using a member of them.
namespace CyvaLio.Services.PopupNotifications { }
namespace CyvaLio.Services.SolneniaNetworking { }
