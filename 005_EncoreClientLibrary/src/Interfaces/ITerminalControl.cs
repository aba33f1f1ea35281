/*
 * Declares Start and Stop for a terminal, each returning a Boolean.
 */
using System;

namespace EncoreClientLibrary.Interfaces;

public interface ITerminalControl
{
    Boolean Start();

    Boolean Stop();
}
