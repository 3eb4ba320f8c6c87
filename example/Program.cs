class program { static void Main() {} }
