/*
 * Handler signature for tariff events: a sender plus TariffEventArgs.
 */
namespace EncoreClientLibrary.Types
{
    public delegate void TariffEventHandler(object sender, TariffEventArgs e);
}
