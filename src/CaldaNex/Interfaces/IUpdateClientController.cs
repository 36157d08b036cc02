/*
 * Declares a client version check that takes authentication response data and reports through a
 * callback, plus a flag for whether a restart is needed.
 */
using Zenject;
using CaldaNex.View.OutOfDate;
using System;
using CaldaNex.Data.Signals;
using CaldaNex.Data;
using CaldaNex.Data.Responses;
using UnityEngine;

namespace CaldaNex.Interfaces
{
    public interface IUpdateClientController
    {
        bool NeedsRestart { get; }
        void CheckClientVersion(Action<UpdateClientData> correctVersion, CustomAuthenticationResponse authData);
    }
}
