/*
 * Subscribes a view model to the show-newbie-guide event at construction; the handler only writes
 * a timestamped debug line.
 */
using System;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using Zennolio.Common.BaseClasses;
using Zennolio.Common;
using Zennolio.Common.Model;
using System.Diagnostics;

namespace Zennolio.Module.NewbieGuide.ViewModel {
	public class NewbieGuideViewModel : ViewModelBase<HQ_User> {
		public NewbieGuideViewModel() {
			this.EventSubscribe();
		}


		protected override void EventSubscribe() {
			// Uses the inherited eventAggregator; this subscription is made before the base
			// implementation runs.
			this.eventAggregator.GetEvent<ShowNewbieGuideEvent>().Subscribe(ShowNewbieGuide);
			base.EventSubscribe();
		}

		private void ShowNewbieGuide(object obj) {
			Debug.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ":NewbieGuide已经接收到显示新手引导的命令!");
		}
	}
}
