// How the relay connection is secured; Multiplayer maps it to the relay's connection type.
namespace Kart
{
    public enum EncryptionType
    {
        DTLS,
        WSS
    }
}
