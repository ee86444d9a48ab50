// Stand-in for Facepunch.Steamworks' SteamId: a 64-bit Steam account id.
namespace Steamworks
{
    public partial struct SteamId
    {
        public ulong Value;

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
