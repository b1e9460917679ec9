/*
 * Drives the host through the promo gate with the partner service refusing every request. Two
 * numbers are typed and submitted, then the gate's next button is pressed. The printed lines must
 * show the gate still open, then the verification-failure screen, no subscription, the prize page
 * loading, and the entered number saved in the user data file.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace LORVINEX.Tests {
	// J20 the promo gate: the partner service (stand-in) refuses every request, so the player stays behind the gate.
	public class PromoTests : IDisposable {
		readonly string data = HostRun.NewDataDir();

		public void Dispose() { Directory.Delete(data, true); }

		[Fact]
		public void ASubmittedNumberIsRefusedAndThePlayerStaysBehindTheGate() {
			const string gate = "UI Root/UIGateRegistration_Lantevia";
			// Each entry sets the field's text and then calls OnNumberChanged before Submit. Only
			// the second, longer number should reach the service's create request.
			string[] lines = HostRun.Lines(data, "wait 4", "click UIGateRegistration_Lantevia.Show", "wait 1",
				"click " + gate + "/Enter/Number.set_text 55512", "click UIGateRegistration_Lantevia.OnNumberChanged", "click " + gate + "/Enter/Submit",
				"click " + gate + "/Enter/Number.set_text 5551234", "click UIGateRegistration_Lantevia.OnNumberChanged", "click " + gate + "/Enter/Submit",
				"wait 5", "state", "labels UIGateRegistration_Lantevia",
				"click UIGateRegistration_Lantevia.OnNextButton", "wait 1", "state", "click UIPrizeList.Show", "wait 1");

			Assert.Single(lines, "TorveTix: create user refused (service unavailable)");
			Assert.Contains("state loading ui UIMainMenu UIGateRegistration_Lantevia", lines);
			// The refused number goes back to its entry, to be submitted again.
			Assert.Equal("Submit", lines[Array.IndexOf(lines, "state loading ui UIMainMenu UIGateRegistration_Lantevia") + 1]);
			Assert.Contains("TorveTix: verify user refused (service unavailable)", lines);
			Assert.Contains("state loading ui UIMainMenu UIGateRegistration_Lantevia UIVerificationFailed", lines);
			Assert.DoesNotContain(lines, l => l.StartsWith("TorveTix: subscribed"));
			Assert.Contains("UniWebView: load http://content.example/LORVINEX/prize.html", lines);
			// Latin1 decodes every byte, so the length-prefixed strings of the binary save can be
			// searched as plain text.
			Assert.Contains("9995551234", File.ReadAllText(Path.Combine(data, "userdata.dat"), Encoding.Latin1));
		}
	}
}
