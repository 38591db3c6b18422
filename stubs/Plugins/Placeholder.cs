public class PluginsPlaceholder { }
