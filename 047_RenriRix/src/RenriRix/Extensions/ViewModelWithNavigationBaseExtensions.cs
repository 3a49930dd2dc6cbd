/*
 * Navigation helpers that accept an AppView key and use its enum name as the string key. The Try
 * form reports failures through ErrorHandler instead of throwing.
 */
using System;
using RenriRix.Enums;
using RenriRix.Exceptions;
using RenriRix.Factories;
using RenriRix.Handlers;
using RenriRix.ViewModels;

namespace RenriRix.Extensions
{
	public static class ViewModelWithNavigationBaseExtensions
	{
		public static bool Navigate(this ViewModelWithNavigationBase viewModel, AppView key, bool allowBackwardNavigation = false)
		{
			return viewModel.Navigate(key.ToString(), allowBackwardNavigation);
		}

		public static bool TryNavigate(this ViewModelWithNavigationBase viewModel, AppView key, bool allowBackwardNavigation = false)
		{
			return viewModel.TryNavigate(key.ToString(), allowBackwardNavigation);
		}

		public static bool TryNavigate(this ViewModelWithNavigationBase viewModel, string key, bool allowBackwardNavigation = false)
		{
			try
			{
				// A refused navigation is reported as a warning but still returns true; only an
				// exception returns false. An MCCException is handled as it is, and any other
				// exception is wrapped together with the key.
				if (!viewModel.Navigate(key, allowBackwardNavigation))
				{
					ErrorHandler.HandleError(ResourceCode.WarningViewNavigationFailed);
				}

				return true;
			}
			catch (MCCException mccEx)
			{
				ErrorHandler.HandleError(mccEx);
			}
			catch (Exception ex)
			{
				ErrorHandler.HandleError(
					MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorViewNavigationFailed, " (" + key + ")", ex));
			}

			return false;
		}

	}
}
