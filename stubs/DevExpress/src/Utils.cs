namespace DevExpress.Utils { public enum DefaultBoolean { True, False, Default } }
