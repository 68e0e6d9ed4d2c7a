// Imported by the scripts; none of their types are used.
namespace Candy { }
namespace Assets.FlyObjects.Effects { }
