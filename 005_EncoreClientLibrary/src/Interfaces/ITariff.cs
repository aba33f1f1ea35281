/*
 * Adds a tariff change event to the tariff operations contract.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

public interface ITariff : ITariffOperations
{
    event TariffEventHandler OnTariffEvent;
}
