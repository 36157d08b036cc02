/*
 * Zenject installer for a test scene. It binds a battle overlay controller and a coroutine
 * controller on a new child object named CoroutineHelper. It also binds floating text settings
 * loaded from resources and a pool of floating text prefabs.
 */
using CaldaNex.Control;
using CaldaNex.Interfaces;
using CaldaNex.View.Battle;
using CaldaNex.View.Formation;

using UnityEngine;

using Zenject;

public class TestSceneInstaller : MonoInstaller
{
	public GameObject parent;
	public FormationGrid formationGrid;

	public override void InstallBindings()
	{
		// The parent Transform is bound only for injection into IBattleOverlayController, so other
		// consumers asking for a Transform do not receive it.
		Container.Bind<Transform>()
			.FromInstance(parent.transform)
			.WhenInjectedInto<IBattleOverlayController>();

		// NonLazy builds the overlay controller at install time instead of on its first request.
		Container.Bind<IBattleOverlayController>()
			.To<BattleOverlayController>()
			.AsSingle()
			.NonLazy();

		Container
		   .Bind<ICoroutineController>()
		   .To<CoroutineController>()
		   .FromNewComponentOnNewGameObject()
		   .WithGameObjectName("CoroutineHelper")
		   .UnderTransform(transform)
		   .AsSingle();

		BindFloatingText();
	}

	private void BindFloatingText()
	{
		Container.Bind<FloatingTextVariables>()
			.FromNewScriptableObjectResource("FloatingTextVariables")
			.AsSingle();

		// Pooled floating texts are created from the prefab resource and placed under this
		// installer's transform.
		Container.BindMemoryPool<FloatingText, FloatingText.Pool>()
			.FromComponentInNewPrefabResource("UI/Components/FloatingText")
			.UnderTransform(transform);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.N))
		{
			
		}
	}
}
