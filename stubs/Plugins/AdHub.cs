// Stand-in for the Samsung AdHub plug-in: the type only (the main menu holds a field of it).
public class AdHub
{
}
