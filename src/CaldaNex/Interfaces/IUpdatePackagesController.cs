/*
 * Declares a package version check that reports its result through a callback.
 */
using CaldaNex.View.OutOfDate;
using System;

namespace CaldaNex.Interfaces
{
    public interface IUpdatePackagesController
    {
        void CheckPakageVersions(Action<UpdateClientPackages> correctVersion);
    }
}
