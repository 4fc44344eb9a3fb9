// Declares the WFrame.GAMEKIT namespace, which some files import; nothing is in it.
namespace WFrame.GAMEKIT { }
