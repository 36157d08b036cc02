// Stand-in for Zenject's installers: Installer, Installer<T> and MonoInstaller.
using System;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Zenject's InstallerBase implements IInstaller, and its MonoInstaller derives from
    /// MonoInstallerBase. Here neither holds: MonoInstaller derives straight from MonoBehaviour.
    /// </summary>
    public abstract class InstallerBase
    {
        [Inject] private DiContainer _container = null;

        protected DiContainer Container
        {
            get { return _container; }
        }

        public virtual bool IsEnabled
        {
            get { return true; }
        }

        public abstract void InstallBindings();
    }

    public abstract class Installer : InstallerBase
    {
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container)
        {
            container.Instantiate<TDerived>().InstallBindings();
        }
    }

    /// <summary>A scene component whose InstallBindings a context runs, after injecting it (Container included).</summary>
    public class MonoInstaller : MonoBehaviour
    {
        [Inject] private DiContainer _container = null;

        protected DiContainer Container
        {
            get { return _container; }
        }

        public virtual bool IsEnabled
        {
            get { return enabled; }
        }

        public virtual void InstallBindings()
        {
            throw new NotImplementedException();
        }
    }
}
