// Plays BepInEx's part and no more: creates the plug-in and calls Load(), as the loader does.
new APEX_Prisoners.EntryPoint().Load();
