/*
 * A design code entry: its EDesignCode id, display name and country code.
 */
namespace RalroTia.Contracts
{
    public interface IDesignCode
    {
        EDesignCode Id { get; }

        string Name { get; }

        int CountryCode { get; }
    }
}
