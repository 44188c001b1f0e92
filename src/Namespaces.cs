// Namespaces that the game's files import but take nothing from.
namespace WithFarseer.Levels { }
namespace WithFarseer.Miscellaneous { }
namespace WithFarseer.Environment { }
