/*
 * Runs the settings screen as the view model for the settings view: on/off labels for music and
 * effects, the language name, a version string and a two-way quality level. Mute states come from
 * two AudioGroupMutedAtom instances, so toggling a group through Audio updates the labels through
 * its change event rather than by setting the atoms here. Button handlers reset the account,
 * restore purchases, switch language or open other screens through the router.
 */
using CodeWriter.Unity;
using CodeWriter.Async;
using UnityEngine;
using Assets.game.views.settings;
using Assets.game.logic.account;
using CodeWriter.Localization;
using System;
using CodeWriter.Storage;
using CodeWriter.Config;
using Assets.game.logic.quality;
using Assets.game.model.gameQuality;
using CodeWriter.Audio;
using CodeWriter.Purchasing;

namespace Assets.game.scenes.settings
{
	internal class SettingsScene : AppSceneBase<ISettingsRouter>, ISettingsViewModel
	{
		private readonly SettingsView       m_view;
		private readonly IStorage			m_storage = Locator.Resolve<IStorage>();
		private readonly IStorage           m_localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
		private readonly IConfig			m_config = Locator.Resolve<IConfig>();
		private readonly GameQuality        m_gameQuality = Locator.Resolve<GameQuality>();
		private readonly IStore             m_store = Locator.Resolve<IStore>();
		private readonly AudioGroupMutedAtom m_isEffectsMuted;
		private readonly AudioGroupMutedAtom m_isMusicMuted;
		
		public SettingsScene(ISettingsRouter router) : base(router)
		{
			m_isMusicMuted = new AudioGroupMutedAtom(Defines.AudioTags.MUSIC);
			m_isEffectsMuted = new AudioGroupMutedAtom(Defines.AudioTags.EFFECTS);

			// The locale code is upper-cased to build the key, so a locale of "en" reads the text
			// for "LANG_EN".
			lang = Atom.Func(() => ("LANG_" + Localization.currentLocale.value.ToUpper()).Localize());
			
			effects = Atom.Func(() => GetLocalizedOnOff(!m_isEffectsMuted.value));
			
			sound = Atom.Func(() => GetLocalizedOnOff(!m_isMusicMuted.value));
			
			versionInfo = Atom.Func(() => GetVersionInfo());
			
			// Reads the quality level as its int value and writes by casting the int back to
			// GameQualityLevel.
			quality = Atom.Func(()=> (int)m_gameQuality.level.value, next=> m_gameQuality.SetLevel((GameQualityLevel)next));
			
			m_view = UIViews.Resolve<SettingsView, ISettingsViewModel>(Defines.UI.Settings, this, UIRoots.menu);
			m_view.Show();
		}

		protected override bool?        backButtonVisible { get { return true;  } }

		protected override bool?        ticketsVisible { get { return false; } }

		protected override bool?        goldVisible { get { return false; } }

		public IAtom<string>			lang { get; private set; }

		public IAtom<string>			effects { get; private set; }

		public IAtom<string>			sound { get; private set; }
		
		public IAtom<string>			versionInfo { get; private set; }

		public Atom<int>				quality { get; private set; }

		private string GetVersionInfo()
		{   
			// Formats as the application version followed by the config build and config version
			// in parentheses, in the shape "v.X (build/version)".
			return string.Format("v.{0} ({1}/{2})", Application.version, m_config.build, m_config.version);
		}

		protected override void OnDrop()
		{
			base.OnDrop();
			m_view.HideAndDrop();
		}

		protected override void OnPause()
		{
			base.OnPause();
			m_view.Hide();
		}

		protected override void OnResume()
		{
			base.OnResume();
			m_view.Show();
		}

		void ISettingsViewModel.OnResetClick()
		{
			string title = "RESETACCOUNT_TITLE".Localize();
			string message = "RESETACCOUNT_DESC".Localize();
			string okBtn = "RESETACCOUNT_OK".Localize();
			string noBtn = "RESETACCOUNT_NO".Localize();
			router.Alert(title, message, true, okBtn, noBtn).Then(button=> {
				if (button == AlertButton.Positive) {
					// Both storages are cleared and each is saved before the application quits, so
					// the cleared state is written out first.
					m_storage.DeleteAll();
					m_storage.Save();
					m_localStorage.DeleteAll();
					m_localStorage.Save();
					Application.Quit();
				}
			});
		}

		void ISettingsViewModel.OnAuthorsClick()
		{
			router.OpenAuthors();
		}

		void ISettingsViewModel.OnSoundClick()
		{
			// Flips the music group's mute state; the label follows once Audio raises its change
			// event.
			Audio.SetGroupMuted(m_isMusicMuted.groupName, !m_isMusicMuted.value);
		}

		void ISettingsViewModel.OnEffectsClick()
		{
			Audio.SetGroupMuted(m_isEffectsMuted.groupName, !m_isEffectsMuted.value);
		}

		void ISettingsViewModel.OnRestoreClick()
		{
			m_store.RestorePurchases().Then(restoredCount=> {
				string title = "RESTOREPURCHASES_TITLE".Localize();
				string message = "RESTOREPURCHASES_DESC".Localize("num", restoredCount);
				string okBtn = "RESTOREPURCHASES_OK".Localize();
				// The alert has only an OK button and shows the restored count as num.
				return router.Alert(title, message, true, okBtn, null);
			});
		}

		void ISettingsViewModel.OnLangClick()
		{
			// "ru" switches to "en" and any other locale switches to "ru"; the settings screen is
			// then opened again through the router.
			Localization.SetLocale(Localization.currentLocale.value == "ru" ? "en" : "ru");
			router.OpenSettings();
		}

		void ISettingsViewModel.OnHomeClick()
		{
			throw new NotSupportedException();
		}

		private static string GetLocalizedOnOff(bool on)
		{
			return (on ? "SETTINGS_ON" : "SETTINGS_OFF").Localize();
		}

	}	// class SettingsScene
}
