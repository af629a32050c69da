// Renders the OpenAPI spec that the service publishes at /openapi with the Scalar API reference.
(function () {
  var base = location.pathname.replace(/[^\/]*$/, '');
  Scalar.createApiReference('#app', { url: base + 'openapi', hideClientButton: false });
})();
