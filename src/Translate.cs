public static class Translate {
	public static string Loaded         = "dibuka...";
    public static string Round          = "Level";
    public static string NoMove         = "Tidak ada gerakan lagi!";
    public static string LoseTimeOut    = "Kehabisan waktu, Anda kalah!";
    public static string LoseNoMove     = "Tidak ada gerakan lagi, Anda kalah!";
}
