namespace MathSpeakWrite {
	//enum for combo box mode
	enum CBMode {Edit, Insert};
}
