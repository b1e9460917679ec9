/*
 * Fills in the promo gate's UI. The registration panel gets three child panels, Enter, Verify and
 * Waiting, whose fields and buttons are wired to handlers on the UIGateRegistration component by
 * name. A TorveTix object at the scene root takes its phone prefix and number inputs from the
 * Enter panel. The subscription panel gets a subscribe button and a loading label. Verify, Waiting
 * and Loading start hidden, leaving Enter and the subscribe prompt showing.
 */
using UnityEngine;
using LORVINEX;

namespace Host {
	// The promo gate (J20): the partner's TorveTix object with the phone number inputs, the registration gate's
	// enter, verify and waiting sub-panels, the subscription gate's prompt and loading sub-panels.
	public static partial class Scenes {
		static void BuildPromo(GameObject ui) {
			UIGateRegistration reg = ui.transform.Find("UIGateRegistration_Lantevia").GetComponent<UIGateRegistration>();
			reg.RegistrationEnter = Obj("Enter", reg.gameObject);
			reg.RegistrationVerify = Obj("Verify", reg.gameObject);
			reg.RegistrationWaiting = Obj("Waiting", reg.gameObject);
			// TorveTix has no parent, yet its two inputs live inside the registration Enter panel,
			// so it reads what the user types there.
			TorveTix tt = Obj("TorveTix", null, "TorveTix").GetComponent<TorveTix>();
			tt.userPhoneNumberPrefix = Obj("Prefix", reg.RegistrationEnter, "UIInput").GetComponent<UIInput>();
			// Only the prefix input starts with preset text; the number input starts empty.
			tt.userPhoneNumberPrefix.text = "0999";
			tt.userPhoneNumber = Obj("Number", reg.RegistrationEnter, "UIInput").GetComponent<UIInput>();
			reg.buttonSubmit = LabelledButton(reg.RegistrationEnter, "Submit", "Submit", reg, "OnSubmitNumber");
			LabelledButton(reg.RegistrationEnter, "Terms", "Terms and conditions", reg, "OnTOCHyperlink");
			reg.verifyLabel = TextLabel(reg.RegistrationVerify, "Code", "");
			reg.tocCheck = Obj("AcceptTerms", reg.RegistrationVerify, "UIToggle").GetComponent<UIToggle>();
			reg.buttonSubmitVerify = LabelledButton(reg.RegistrationVerify, "Next", "Next", reg, "OnNextButton");
			LabelledButton(reg.RegistrationVerify, "Resend", "Resend code", reg, "OnResendVerification");
			LabelledButton(reg.RegistrationVerify, "Back", "Back", reg, "OnBackButton");
			TextLabel(reg.RegistrationWaiting, "Label", "Please wait");
			reg.RegistrationVerify.SetActive(false);
			reg.RegistrationWaiting.SetActive(false);

			UIGateSubscription sub = ui.transform.Find("UIGateSubscription_Lantevia").GetComponent<UIGateSubscription>();
			// The prompt and the loading label are the button and label objects themselves, not
			// containers around them, so showing one and hiding the other swaps them directly.
			sub.SuscriptionPrompt = LabelledButton(sub.gameObject, "Subscribe", "Subscribe", sub, "OnSubmitSubscription").gameObject;
			sub.SubscriptionLoading = TextLabel(sub.gameObject, "Loading", "Please wait").gameObject;
			sub.SubscriptionLoading.SetActive(false);
		}
	}
}
