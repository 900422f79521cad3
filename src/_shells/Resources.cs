// TEMPORARY declaration shells of missing types (area Resources): each is replaced by the real type, and this file then goes.
namespace RenveDex.Properties
{
    public sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = new Settings();
    }
}
